using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UniRx;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zalriro.Tests {
	// A loopback HTTP listener that answers each request with the handler's status and body.
	public sealed class Loopback : IDisposable {
		readonly HttpListener listener = new HttpListener();
		public readonly List<(HttpListenerRequest Request, string Body)> Requests = new List<(HttpListenerRequest, string)>();
		public string Url { get; }

		public Loopback(Func<HttpListenerRequest, string, (int, string)> handler, string host = "127.0.0.1") {
			int port = Support.FreePort();
			Url = "http://127.0.0.1:" + port;
			listener.Prefixes.Add("http://" + host + ":" + port + "/");
			listener.Start();
			listener.BeginGetContext(Answer, handler);
		}

		void Answer(IAsyncResult result) {
			HttpListenerContext context;
			try { context = listener.EndGetContext(result); } catch (Exception) { return; }
			var handler = (Func<HttpListenerRequest, string, (int, string)>)result.AsyncState;
			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			lock (Requests) Requests.Add((context.Request, body));
			var (status, text) = handler(context.Request, body);
			context.Response.StatusCode = status;
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
			listener.BeginGetContext(Answer, handler);
		}

		public void Dispose() { listener.Close(); }
	}

	// The stand-in game server (stubs/GameServer) run as its own process on a free loopback port.
	public sealed class Server : IDisposable {
		readonly Process process;

		public Server(params string[] options) {
			int port = Support.FreePort();
			string dll = Path.Combine(AppContext.BaseDirectory.Replace(Path.Combine("tests", "Zalriro.Tests"), Path.Combine("stubs", "GameServer")), "GameServer.dll");
			var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
			info.ArgumentList.Add(dll);
			info.ArgumentList.Add(port.ToString());
			foreach (string option in options) info.ArgumentList.Add(option);
			process = Process.Start(info);
			process.StandardOutput.ReadLine();
			GameConfig.Game_Server_Url = "http://127.0.0.1:" + port + "/api";
		}

		public void Dispose() { process.Kill(); process.WaitForExit(); }
	}

	public static class Support {
		// Sets a device id of its own to this call, named after `name`: its PlayerPrefs start empty, whatever
		// an earlier test or run left in other devices' files.
		public static void NewDevice(string name) { SystemInfo.deviceUniqueIdentifier = name + "-" + Guid.NewGuid().ToString("N"); }

		public static int FreePort() {
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		// Subscribes and runs frames until the stream gives its first value, or throws its error.
		public static T Await<T>(IObservable<T> source, int frames = 600) {
			T value = default(T);
			Exception error = null;
			bool done = false;
			source.Subscribe(x => { value = x; done = true; }, e => { error = e; done = true; });
			for (int i = 0; i < frames && !done; i++) Engine.Frame();
			if (error != null) throw error;
			Assert.True(done, "no answer");
			return value;
		}
	}
}

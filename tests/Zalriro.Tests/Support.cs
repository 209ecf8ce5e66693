using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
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

		public Loopback(Func<HttpListenerRequest, string, (int, string)> handler) {
			Url = "http://127.0.0.1:" + Support.FreePort();
			listener.Prefixes.Add(Url + "/");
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

		// A play uploaded and applied as the result screen does: of the event's song, or of the first stage's.
		public static void Upload(bool eventSong, int score, int difficulty = 0, int perfect = 0) {
			var response = Await(WebAPI.uploadMissionResult(eventSong ? "MC0010002" : "MC0010001", eventSong ? "ST0010002" : "ST0010001",
				score, 0, perfect, 0, 0, 0, 0, 0, difficulty, 0, new string[0], new int[0], true, false));
			gv.Instance.applyMissionResult(response);
			gv.Instance.applyEventInfo(response);
		}

		// Enters the stand-in server's reward codes, as the code screen does.
		public static void Codes(params string[] codes) {
			foreach (string code in codes) gv.Instance.applyInputCode(Await(WebAPI.completeRewardCode(code)));
		}

		// Moves the stand-in server's clock on by days.
		public static void Later(int days) {
			using (var http = new HttpClient())
				http.PostAsync(GameConfig.Game_Server_Url.Replace("/api", "/clock?days=" + days), new StringContent("")).Result.EnsureSuccessStatusCode();
		}
	}
}

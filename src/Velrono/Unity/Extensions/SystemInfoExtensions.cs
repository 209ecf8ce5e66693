/*
 * Captures a snapshot of the device's hardware and platform capabilities from Unity's SystemInfo
 * into a new non-generic Hashtable keyed by fixed PascalCase names. Each call reads every value
 * afresh and returns a separate table, so callers may change it freely.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Velrono.Unity.Extensions {
	public static class SystemInfoExtensions {

		/// <summary>
		/// This is a plain static method, not an extension, because it has no this parameter, so it
		/// is called as SystemInfoExtensions.ToHashtable(). Values stay boxed in their own types
		/// (strings, ints, bools and the DeviceType enum), so readers must cast to match.
		/// </summary>
		public static Hashtable ToHashtable() {
			Hashtable table = new Hashtable();
			// Hashtable.Add throws ArgumentException on a repeated key, so every key added below
			// must stay distinct.
			table.Add("DeviceModel",				SystemInfo.deviceModel);
			table.Add("DeviceName",					SystemInfo.deviceName);
			table.Add("DeviceType",					SystemInfo.deviceType);
			table.Add("DeviceUniqueIdentifier",		SystemInfo.deviceUniqueIdentifier);
			table.Add("GraphicsDeviceId",			SystemInfo.graphicsDeviceID);
			table.Add("GraphicsDeviceName",			SystemInfo.graphicsDeviceName);
			table.Add("GraphicsDeviceVendor",		SystemInfo.graphicsDeviceVendor);
			table.Add("GraphicsDeviceVendorId",		SystemInfo.graphicsDeviceVendorID);
			table.Add("GraphicsDeviceVersion",		SystemInfo.graphicsDeviceVersion);
			// Unity reports this size and SystemMemorySize in megabytes.
			table.Add("GraphicsMemorySize",			SystemInfo.graphicsMemorySize);
			table.Add("GraphicsShaderLevel",		SystemInfo.graphicsShaderLevel);
			table.Add("OperatingSystem",			SystemInfo.operatingSystem);
			table.Add("ProcessorCount",				SystemInfo.processorCount);
			table.Add("ProcessorType",				SystemInfo.processorType);
			table.Add("SupportedRenderTargetCount",	SystemInfo.supportedRenderTargetCount);
			table.Add("Supports3dTextures",			SystemInfo.supports3DTextures);
			table.Add("SupportsAccelerometer",		SystemInfo.supportsAccelerometer);
			table.Add("SupportsComputeShaders",		SystemInfo.supportsComputeShaders);
			table.Add("SupportsGyroscope",			SystemInfo.supportsGyroscope);
			table.Add("SupportsImageEffects",		SystemInfo.supportsImageEffects);
			table.Add("SupportsInstancing",			SystemInfo.supportsInstancing);
			table.Add("SupportsLocationService",	SystemInfo.supportsLocationService);
			table.Add("SupportsRenderTextures",		SystemInfo.supportsRenderTextures);
			table.Add("SupportsRenderToCubemap",	SystemInfo.supportsRenderToCubemap);
			table.Add("SupportsShadows",			SystemInfo.supportsShadows);
			table.Add("SupportsStencil",			SystemInfo.supportsStencil);
			table.Add("SupportsVibration",			SystemInfo.supportsVibration);
			table.Add("SystemMemorySize",			SystemInfo.systemMemorySize);
			return table;
		}


	}


}

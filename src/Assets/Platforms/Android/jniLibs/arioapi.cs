using UnityEngine;
using System.Runtime.InteropServices;
using System;

namespace Rallatra
{
	public class NativeEntrypoints
	{
		#if UNITY_ANDROID
		[DllImport("SDK", EntryPoint="IUser_IsLoggedOn")]
		internal static extern bool IUser_IsLoggedOn(System.IntPtr instancePtr);

		[DllImport("SDK", EntryPoint="IUser_GetRallatraID")]
		internal static extern UInt32 IUser_GetRallatraID(System.IntPtr instancePtr);
		#elif UNITY_IPHONE
		[DllImport("__Internal")]
		internal static extern bool IUser_IsLoggedOn(IntPtr instancePtr);
		[DllImport("__Internal")]
		internal static extern UInt32 IUser_GetRallatraID(System.IntPtr instancePtr);
		#endif
	};
};

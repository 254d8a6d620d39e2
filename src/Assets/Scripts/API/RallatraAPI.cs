using System;
using System.Runtime.InteropServices;

namespace Rallatra
{
	public class RallatraAPI
	{
		public RallatraAPI ()
		{
		}
		
		public static bool Init(String package_name)
		{
			
			return RallatraAPIInterop.Api_Init(package_name);
		}

		
		public static IUser User()
		{
			return new CUser(RallatraAPIInterop.GetUser());
		}
	};

	public abstract class IUser
	{
		public abstract bool IsLoggedOn();
		public abstract UInt32 GetRallatraID();

		public abstract IntPtr GetIntPtr();
	};


	public class CUser : IUser
	{

        public CUser(IntPtr User)
		{
			m_pUser = User;
		}

		public override IntPtr GetIntPtr()
		{
			return m_pUser;
		}

		void CheckIfUsable()
		{
			if (m_pUser == IntPtr.Zero)
			{
				throw new Exception("Rallatra Pointer not configured");
			}
		}

		public override bool IsLoggedOn()
		{
			CheckIfUsable();

			bool result = false;
			result = NativeEntrypoints.IUser_IsLoggedOn(m_pUser);

			return result;
		}


		public override uint GetRallatraID()
		{
			CheckIfUsable();

			UInt32 result = 0 ;
            result = NativeEntrypoints.IUser_GetRallatraID(m_pUser);

			return result;
			}
        private IntPtr m_pUser;
      
    
	};

	public class RallatraAPIInterop
	{
#if UNITY_ANDROID
		[DllImport("SDK", EntryPoint="Api_Init")]
		internal static extern bool Api_Init (String package_name);
		
		[DllImport("SDK", EntryPoint="GetUser")]
		internal static extern IntPtr GetUser();
		
#elif UNITY_IPHONE
		[DllImport("__Internal")]
		internal static extern bool Api_Init (String package_name);
		[DllImport("__Internal")]
		internal static extern IntPtr GetUser();
		
#endif
		
		
	}
	
}

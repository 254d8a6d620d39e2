/*
 * Wraps a native StoreSdk library for purchase validation and analytics behind a singleton
 * MonoBehaviour that is created lazily. The synchronous calls go straight to native code, and the
 * validation calls cast the native int to RallatraResultCode. For async validation, the private
 * OnValidatePurchaseAsync method is handed to native code. It stores the reported request ID,
 * order ID and result in fields and sets a flag. Update then passes those values to the user
 * callback and clears the flag. Only one pending report is held, so a second report that arrives
 * before the next Update replaces the first.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace Rallatra
{
	internal class RallatraInterface : MonoBehaviour {
		
		[DllImport("StoreSdk", EntryPoint="ValidatePurchase")]
		private static extern int ValidatePurchase( string productID );
		
		[DllImport("StoreSdk", EntryPoint="SetTestValidationResult")]
		private static extern void SetTestValidationResult( bool isTest );
		
		[DllImport("StoreSdk", EntryPoint="SendAnalyticsData")]
		private static extern int SendAnalyticsData( string productID, int storeAnalyticsType, int iParam1, int iParam2  );
		
		
		[DllImport("StoreSdk", EntryPoint="ValidatePurchaseAsync")]
		private static extern int ValidatePurchaseAsync( string productID, int requestID, rallatraPurchaseCallbackDelegate callBack );

		/// <summary>
		/// Holds the order ID string from the latest async report, and is passed to the user
		/// callback as its second argument.
		/// </summary>
		private string token = string.Empty;
		private int requestID = 0;
		private int result = 0;
		/// <summary>
		/// Set by OnValidatePurchaseAsync and cleared by Update after it forwards the stored
		/// values, so the user callback runs from Update and not inside the native callback.
		/// </summary>
		private bool isValidateRequestFinished = false;

		private static RallatraInterface _instance;

		public static RallatraInterface Instance
		{
			get
			{
				// Unity's bool conversion is false for a destroyed component as well as for null,
				// so a destroyed instance is also replaced here.
				if (!_instance)
				{
					// On first access this creates a new GameObject with the component; Start then
					// keeps that object across scene loads.
					var obj = new GameObject { name = "RallatraClubStoreInstance" };
					_instance = obj.AddComponent<RallatraInterface>();
				}

				return _instance;
			}
			set
			{
				_instance = value;
			}
		}

		/// <summary>
		/// Signature of the native async callback: request ID, order ID and result code.
		/// </summary>
		public delegate void rallatraPurchaseCallbackDelegate( int requestID, string orderID, int result );
		public delegate void rallatraServerCallBackSharpDelegate(int result);
		private rallatraPurchaseCallbackDelegate _onValidatePurchaseAsyncCallBack;

		public rallatraPurchaseCallbackDelegate OnValidatePurchaseAsyncCallBack
		{
			get
			{
				return _onValidatePurchaseAsyncCallBack;
			}
			set
			{
				_onValidatePurchaseAsyncCallBack = value;
			}
		}

		void Start()
		{
			// Keeps the singleton's GameObject alive across scene loads, so the instance and its
			// pending callback survive a scene change.
			DontDestroyOnLoad (this);
		}

		
		/// <summary>
		/// The argument is passed to the native ValidatePurchase as its only string, and the native
		/// int result is returned as a RallatraResultCode.
		/// </summary>
		public RallatraResultCode ValidatePurchaseFunction( string pszPackageName )
		{		
			var result = ValidatePurchase( pszPackageName );
			return ( RallatraResultCode )result;
		}
		
		public void SetTestValidationResultFunction( bool isTest )
		{
			SetTestValidationResult( isTest );
		}
		
		public int SendAnalyticsDataFunction( string productID, int storeAnalyticsType, int iParam1, int iParam2 )
		{
			return SendAnalyticsData( productID, storeAnalyticsType, iParam1, iParam2 );
		}
	
		
		/// <summary>
		/// A null callBack keeps whatever callback was stored before. Native code always receives
		/// OnValidatePurchaseAsync, never callBack itself.
		/// </summary>
		public RallatraResultCode ValidatePurchaseAsyncFunction( string productID, int requestID, rallatraPurchaseCallbackDelegate callBack = null )
		{
			if (callBack != null) {
			
				_onValidatePurchaseAsyncCallBack = callBack;
			
			}

			var result = ValidatePurchaseAsync( productID, requestID, OnValidatePurchaseAsync);
			return ( RallatraResultCode )result;
		}
		
		/// <summary>
		/// Runs when native code reports a result. It only copies the values and raises the flag,
		/// and leaves the user callback to Update.
		/// </summary>
		private void OnValidatePurchaseAsync( int requestID_value, string orderID_value, int result_value)
		{
			Debug.Log( "OnValidatePurchaseAsync is called , request Id is : " + requestID_value + "  result is : " + result_value );
			this.requestID = requestID_value;
			this.result = result_value;
			this.token = orderID_value;
			isValidateRequestFinished = true;

		}

		void Update()
		{
			if (isValidateRequestFinished)
			{
				// With no callback registered, the stored result is not delivered, but the flag is
				// still cleared.
				if (_onValidatePurchaseAsyncCallBack != null)
				{
					_onValidatePurchaseAsyncCallBack(requestID,token,result);
				}
				isValidateRequestFinished = false;
			}

		}
	}
}

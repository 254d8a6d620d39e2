// Stand-in for the Rallatra store SDK's C# side: result codes of its native "StoreSdk" library (values match storesdk.c).
namespace Rallatra
{
	public enum RallatraResultCode
	{
		STORE_ERROR_CODE_OK = 0,
		STORE_ERROR_INVALID_PACKAGE_NAME = 1,
		STORE_ERROR_INVALID_PARAM = 2,
		STORE_ERROR_KEY_NOT_FOUND = 3,
		STORE_ERROR_NOT_RUN_FROM_RALLATRA = 4,
		STORE_ERROR_UNKNWOWN = 5
	}
}

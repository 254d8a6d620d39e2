/*
 * Connects the game to the RallatraAPI store library: it initializes the API, checks login and the
 * user id, validates purchases and shows results on one or two TextMesh labels. Persian text is
 * converted to display order with NBidi. Start loads the Splash scene straight away. The async
 * validation callback maps each result code to a pair of messages, and on success starts a
 * half-second timer after which Update loads Splash. The BtnClick and on methods are button
 * handlers that write raw results to ResultText.
 */
using UnityEngine;
using Rallatra;
using Persian = NBidi.NBidi;

public class RallatraConnect : MonoBehaviour
{
	public TextMesh ResultText;
	public TextMesh ResultText2;
	/// <summary>
	/// Passed to Init and to each purchase validation call.
	/// </summary>
	private string productId = "YOUR_PRODUCT_ID";

	bool isTimerStarted = false;
	float timer;
	bool isTest = false;
	void Awake()
	{
		
	}			
	void Start ()
	{
		Application.LoadLevel("Splash");
	}

	public bool InitRallatraAPI()
	{
		//productId should be the id set for this app in database
		bool init = RallatraAPI.Init(productId);
		return init;
	}

	public bool IsUserLoggedIn()
	{
		bool isUserLoggedIn = RallatraAPI.User().IsLoggedOn();
		
		if(isUserLoggedIn)
		{
			Debug.Log (" User Logged In");
			// Goes through SetMessageText, so the text is reordered for display and coloured
			// black.
			SetMessageText("شما لاگ این کرده اید", string.Empty) ;
		}
		else{
			Debug.Log (" User NOT Logged In");
			SetMessageText("شما لاگ این نکرده اید", string.Empty) ;
		}
		return isUserLoggedIn;
	}


	public ulong GetUserID()
	{
		ulong userID = RallatraAPI.User().GetRallatraID();
		Debug.Log (" User ID is : " + userID);
		return userID;
	}

	public void GoToNextScene()
	{
		isTimerStarted = true;
		// Update counts this down by deltaTime and loads Splash once it reaches zero.
		timer = 0.5f;
	}

/*Test functions*/
	public void BtnClickValidatePurchase()
	{
		// The returned code is cast to int and shown as a number.
		ResultText.text = "Validate purchase " + (int)RallatraInterface.Instance.ValidatePurchaseFunction(productId);
	}
	
	public void BtnClickSetTest()
	{
		isTest = !isTest;
		// Each click flips the test validation result sent to the library.
		RallatraInterface.Instance.SetTestValidationResultFunction(isTest);
		ResultText.text = (" Set Test " + isTest.ToString());
	}
	
	public void BtnClickSendAnalyticData()
	{
		
	}


	//custom validatepurchase
	public void BtnClickValidatePurchaseAsync()
	{
		//product id should be the same id set in the database 
		RallatraInterface.Instance.ValidatePurchaseAsyncFunction(productId,1,new RallatraInterface.rallatraPurchaseCallbackDelegate(onGetResultCallback));
	}
	
	public void BtnClickValidatePurchaseAsyncStd()
	{
	}
	
	public void onGetResultCallback(int req, string orderID, int result)
	{
		
		// Codes not listed in the switch leave both labels unchanged.
		RallatraResultCode responseCode = (RallatraResultCode)(result);
		
		switch (responseCode)
		{
		case RallatraResultCode.STORE_ERROR_CODE_OK:
			SetMessageText("بازی به آریو متصل شد", " ");
			// Only the OK code moves on to the next scene; each error just shows its two messages.
			GoToNextScene();
			break;
		case RallatraResultCode.STORE_ERROR_INVALID_PACKAGE_NAME:
			SetMessageText("اسم پکیج فرستاده شده با آریو همخوانی ندارد", "لطفا این پیام خطا را به ناشر بازی اطلاع دهید");

			break;
		case RallatraResultCode.STORE_ERROR_INVALID_PARAM:
			SetMessageText("پارامتر فرستاده شده به آریو اشتباه است",  "لطفا این پیام خطا را به ناشر بازی اطلاع دهید");

			break;
		case RallatraResultCode.STORE_ERROR_KEY_NOT_FOUND:
			SetMessageText("کلید بازی یافت نشد",  "لطفا این پیام خطا رابه ناشر بازی اطلاع دهید");

			break;
		case RallatraResultCode.STORE_ERROR_NOT_RUN_FROM_RALLATRA:
			SetMessageText("بازی از آریو شروع نشده است", "لطفا بازی را بسته و از درون نرم افزار آریو باز کنید.");

			break;
		case RallatraResultCode.STORE_ERROR_UNKNWOWN:
			SetMessageText("بروز خطای ناشناخته در اتصال به آریو", "لطفا این پیام خطا را به ناشر بازی اطلاع دهید");
			break;
		}

	}

	/// <summary>
	/// Each label is optional; LogicalToVisual changes the text from logical to visual order so the
	/// right-to-left text shows correctly in TextMesh.
	/// </summary>
	public void SetMessageText(string message1, string message2)
	{
		if (ResultText != null)
		{
			ResultText.text = Persian.LogicalToVisual(message1);
			ResultText.color = Color.black;
		}
		if (ResultText2 != null)
		{
			ResultText2.text = Persian.LogicalToVisual(message2);
			ResultText2.color = Color.black;
		}
	}

	public void onInitRallatraAPI()
	{
		// This handler and the other on handlers need ResultText to be assigned, unlike
		// SetMessageText.
		if(InitRallatraAPI())
		{
			ResultText.text = " INIT SUCCESSFULL";
		}
		else
		{
			ResultText.text = " INIT NOT SUCCESSFUL";
		}
	}

	public void onIsUserLoggedIn()
	{
		bool logged = IsUserLoggedIn();
		if(logged)
		{
			ResultText.text = " User Log In ";
		}
		else{
			ResultText.text = "User NOT logged In";
		}
	}

	public void onGetUserID()
	{
		ulong userID = GetUserID();
		ResultText.text = userID + string.Empty ;
	}

	void Update ()
	{
		if(isTimerStarted)
		{
			timer -= Time.deltaTime;
			if(timer <= 0)
			{
				Application.LoadLevel("Splash");
			}
		}
	}
}

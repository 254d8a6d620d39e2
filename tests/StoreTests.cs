/*
 * Drives RallatraConnect's button handlers in a freshly loaded scene and checks the text they
 * write to ResultText. Store() registers and loads a scene that holds the component, then attaches
 * two TextMesh outputs, so each test gets the component from it before pressing any button. The
 * first test runs the calls with the native paid flag left alone. The second sets that flag
 * through StubSetPaid and clears it in a finally block, so later tests start from the same flag.
 */
using System.Runtime.InteropServices;
using Rallatra;
using UnityEngine;
using Xunit;

/// <summary>Job 7: the Rallatra store through RallatraConnect's test buttons; the store stand-in answers unpaid.</summary>
public class StoreTests : GameTest
{
    [DllImport("StoreSdk")]
    private static extern void StubSetPaid(int IsPaid);

    private static RallatraConnect Store()
    {
        UnityHost.RegisterScene("Store", () => new GameObject("Store").AddComponent<RallatraConnect>());
        UnityHost.LoadScene("Store");
        // The scene factory creates the component, so it is looked up after LoadScene instead of
        // being kept from the lambda.
        RallatraConnect store = Object.FindObjectOfType<RallatraConnect>();
        store.ResultText = new GameObject("Result").AddComponent<TextMesh>();
        store.ResultText2 = new GameObject("Result2").AddComponent<TextMesh>();
        return store;
    }

    [Fact]
    public void StoreAnswersUnpaidWithItsPersianMessage()
    {
        RallatraConnect store = Store();
        store.onInitRallatraAPI();
        Assert.Equal(" INIT NOT SUCCESSFUL", store.ResultText.text);
        store.onIsUserLoggedIn();
        Assert.Equal("User NOT logged In", store.ResultText.text);

        store.BtnClickSetTest();
        store.BtnClickValidatePurchase();
        Assert.Equal("Validate purchase " + (int)RallatraResultCode.STORE_ERROR_NOT_RUN_FROM_RALLATRA, store.ResultText.text);

        store.BtnClickValidatePurchaseAsync();
        // The async validation writes its text only after a frame step, so ResultText is read
        // after Step.
        UnityHost.Step(0.01f);
        // "بازی از آریو شروع نشده است" in visual order: its last letter comes first.
        Assert.StartsWith("تسا", store.ResultText.text);
        Assert.EndsWith("یزاب", store.ResultText.text);
    }

    [Fact]
    public void PaidAnswerOnlyFromTheTestsOwnCallSaysConnected()
    {
        RallatraConnect store = Store();
        StubSetPaid(1);
        try
        {
            store.BtnClickValidatePurchaseAsync();
            UnityHost.Step(0.01f);
        }
        finally
        {
            StubSetPaid(0);
        }
        // "بازی به آریو متصل شد" in visual order.
        Assert.StartsWith("دش لصتم", store.ResultText.text);
    }
}

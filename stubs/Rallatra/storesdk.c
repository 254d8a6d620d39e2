/* Stand-in for the Rallatra store's native billing library "StoreSdk" (libStoreSdk.so): the game was not started from the
   store, so purchases validate as STORE_ERROR_NOT_RUN_FROM_RALLATRA (4, see RallatraResultCode.cs). Only StubSetPaid, an
   entry point the real library lacks, called by a test, makes them answer STORE_ERROR_CODE_OK. */
#include <stdio.h>

typedef void (*PurchaseCallback)(int request_id, const char *order_id, int result);

enum { STORE_ERROR_CODE_OK = 0, STORE_ERROR_NOT_RUN_FROM_RALLATRA = 4 };

static int paid;
static char order_id[128];

void StubSetPaid(int is_paid)
{
	paid = is_paid;
}

int ValidatePurchase(const char *product_id)
{
	(void)product_id;
	return paid ? STORE_ERROR_CODE_OK : STORE_ERROR_NOT_RUN_FROM_RALLATRA;
}

void SetTestValidationResult(int is_test)
{
}

/* Answers at once, on the calling thread: RallatraInterface's callback only stores the answer for its Update. */
int ValidatePurchaseAsync(const char *product_id, int request_id, PurchaseCallback callback)
{
	int result = ValidatePurchase(product_id);
	if (result == STORE_ERROR_CODE_OK)
		snprintf(order_id, sizeof order_id, "stub-%s-%d", product_id ? product_id : "", request_id);
	else
		order_id[0] = '\0';
	if (callback)
		callback(request_id, order_id, result);
	return result;
}

/* Stand-in for the Rallatra store's native sign-in library "SDK" (libSDK.so), as seen by a game not started from the
   store: init fails, the user is not logged on, the Rallatra id is 0. bool results are 4-byte ints (.NET's default). */
#include <stdint.h>

typedef struct
{
	int logged_on;
	uint32_t rallatra_id;
} User;

static User user = { 0, 0 };

int Api_Init(const char *package_name)
{
	(void)package_name;
	return 0;
}

void *GetUser(void)
{
	return &user;
}

int IUser_IsLoggedOn(void *instance)
{
	return instance ? ((User *)instance)->logged_on : 0;
}

uint32_t IUser_GetRallatraID(void *instance)
{
	return instance ? ((User *)instance)->rallatra_id : 0;
}

/*
 * Declares an empty singleton component with no behaviour of its own.
 */
using UnityEngine;

class PushNotification:MonoBehaviourSingleton<PushNotification>  {
}

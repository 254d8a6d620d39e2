/*
 * Subclass of Blink that adds nothing, so it behaves exactly as Blink.
 */
using UnityEngine;

class SmoothBlinker : Blink
{

}

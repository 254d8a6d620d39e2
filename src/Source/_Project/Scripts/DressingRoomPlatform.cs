/*
 * Toggles the Banister's local z between its starting value, captured in Start, and
 * BackgroundModeZ, leaving x and y unchanged.
 */
using UnityEngine;

internal class DressingRoomPlatform : MonoBehaviour
{
    public float BackgroundModeZ = -0.1f;

    private Transform _banister;
    
    private Vector3 _banisterPos;
    
    private void Start()
    {
        _banister = Identity.GetObject<Transform>("Banister");
        _banisterPos = _banister.transform.localPosition;
    }


    public void RestoreNormalPositions()
    {
        _banister.localPosition = _banisterPos;
    }

    public void MergeToBackground()
    {
        _banister.localPosition = new Vector3(_banisterPos.x, _banisterPos.y, BackgroundModeZ);
    }
}

/*
 * Releases a scanner from the tank. Start finds the light, scanner and drop point by identity and
 * hides the light. Drop turns off this collider, enables the scanner's collider, gravity and
 * InventoryItem, moves it to the drop point and shows the light.
 */
using UnityEngine;

internal class ScannersTank : MonoBehaviour
{
    private Transform _scanner;
    private Transform _dropPoint;
    
    private GameObject _light;
    
    void Start ()
    {
        _light = Identity.GetObject("ScannerLight");
        _light.SetActive(false);
        
        _scanner = Identity.GetObject<Transform>("MainScanner");
        _dropPoint = Identity.GetObject<Transform>("ScannerDropPoint");
    }

    private void LightUp()
    {
        _light.SetActive(true);
    }
    
    public void Drop()
    {
        transform.collider.enabled = false;
        
        _scanner.collider.enabled = true;
        _scanner.rigidbody.useGravity = true;
        // Keeps the scanner's own z, so only x and y are taken from the drop point.
        _scanner.position = new Vector3(_dropPoint.position.x, _dropPoint.position.y, _scanner.position.z);
        _scanner.GetComponent<InventoryItem>().enabled = true;

        LightUp();
    }
}

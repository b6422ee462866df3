/*
 * Declares an empty MonoBehaviour named IAPEventListener, with no members.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class IAPEventListener : MonoBehaviour
{

    
}

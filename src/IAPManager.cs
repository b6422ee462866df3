/*
 * Declares an empty MonoBehaviour named IAPManager, with no members.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Events;

public class IAPManager : MonoBehaviour
{    

    
}

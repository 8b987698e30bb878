/*
 * Declares a plain class with no fields, methods or behaviour.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SavevImageFromInternet
{
   
}

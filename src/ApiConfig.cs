/*
 * Asset type holding the server base URL, which ApiHandler copies in its Awake.
 */
using UnityEngine;

public class ApiConfig : ScriptableObject
{
    public string baseUrl;
}

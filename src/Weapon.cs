/*
 * Holds only a name, and is serializable so Unity can store it within components.
 */
using UnityEngine;
[System.Serializable]
public class Weapon
{
    public string name;
   
}

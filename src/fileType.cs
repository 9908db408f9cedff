/*
 * Pairs a list of extension strings with one Sprite icon.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class fileType
{
    public List<string> extentions;
    public Sprite icon;
}

/*
 * Holds a key plus a string-to-string map that the constructor creates empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LocalizationData
{
	public string key;
	public Dictionary<string, string> data;

    public LocalizationData()
    {
        data = new Dictionary<string, String>();
    }
}

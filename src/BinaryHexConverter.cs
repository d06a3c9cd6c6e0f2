/*
 * Packs up to eight bools into one byte, index 0 as the lowest bit, returned as "0x" plus hex.
 */
using System;

using System.Collections;

using UnityEngine;

internal class BinaryHexConverter
{
	public static string BoolArrayToHex(bool[] boolArr)
	{
		var boolToCopy = new BitArray(boolArr);

		byte[] byteToCopy = new byte[1];
		boolToCopy.CopyTo(byteToCopy, 0);

		string byteString = "0x" + BitConverter.ToString(byteToCopy);

		return byteString;
	}
}

/*
 * Pairs a destination URL with an integer id that starts at -1.
 */
using UnityEngine;

public class QrCodeData
{
	public string destinationUrl	= string.Empty;
	public int id 					= -1;
}

using UnityEngine;

/// <summary>
/// A static layout table for the difficult world's stages.
/// </summary>
public class DifficultStageData : MonoBehaviour
{
	/// <summary>
	/// Each stage occupies two consecutive entries of data, in this order.
	/// </summary>
	public enum DataOffset
	{
		TouchTotal,
		Blocks,
		Total,
	}

	static public int worldNumber = -1;
	static public int stageNumber = -1;

	/// <summary>
	/// Entries alternate: the number of shots, then the 11 x 15 block layout of that stage.
	/// </summary>
	static public readonly string[] data = new string[]
	{
		"21", "-z---z---z-zz--zz--zz-zczzz1zzzez*3-haaj-5*--2-3*b*5-2-22-?00?-25-1d+44q44+d312-+--+-13-123-1-2-2132-4-13-5-1---??-3-??----4----5------------------------------------",
		"33", "1j5-3c3-2g215yy33yy44-003y4c1y400--34da15---55000a00013-510db011----?10h0?4--*-33gj11-*-cc-03y20-ce22f1yy2g11--------------------------------------------------------",
		"35", "z----+----zz--551v---az-15b3b41-zze00hi00d-zz--32g44--zz**+24+**-zz*---3---*zz*-2231-*-zz*-1a4d1-*zz-1+14+1--zz--22;41--zz3&----&3-z---------------------------------",
	};

	static public string Get(int stageNumber, DataOffset offset)
	{
		return data[stageNumber * (int)DataOffset.Total + (int)offset];
	}

	static public int stageTotal
	{
		get { return data.Length / (int)DataOffset.Total; }
	}
}

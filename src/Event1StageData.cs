using UnityEngine;

/// <summary>
/// A static layout table for the event stages.
/// </summary>
public class Event1StageData : MonoBehaviour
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
		"41", "*b*e*d*a*c**2*5*4*1*3*-*2*5*4*1*3--j----h----402---102-4004--4002-&0d0*3*0b0&1005001003--305-0-403--32*00*55------4y3------------------------------------------------",
		"73", "--d-yay-b---ee-cc-aa--j**-1*2-**hy**yhjy**y-ez-10204-zaz-202504-z---203i504---403dc50----2051g4201-3000000001-34225553331--------------------------------------------",
		"56", "z----+----zb--5514---az-15b3b41-zze00hi00d-zz--32g44--zz**+24+**-zz*---3---*zz*-2231-*-zz*-1a4d1-*zz-1+14+1--zz--22-41--zz33----33-z---------------------------------",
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

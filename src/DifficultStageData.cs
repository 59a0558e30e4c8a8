/*
 * Holds the difficult world's stages in one flat string array and finds them by stage index.
 * DataOffset fixes the order of a stage's slots and, through Total, the stride from one stage to
 * the next. Get and stageTotal both rely on data holding whole pairs, so a new stage must add both
 * its shot count and its layout string, in that order.
 */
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
		/// <summary>
		/// TouchTotal is 0 and Blocks is 1; Total is 2 only because it is declared last, so any new
		/// slot must go before it.
		/// </summary>
		TouchTotal,
		Blocks,
		Total,
	}

	/// <summary>
	/// Both start at -1, which is no valid stage index; inside Get, its own stageNumber parameter
	/// hides this field.
	/// </summary>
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
		"27", "33*yyyyy*22b3*1**1*2e-12-+1b1+-54--*2bd4*-----*32d45*---*-3115-*---%---y---|-0+--cc--+0--400ydb005--10y**y05----1-y*y-10---2yyyy30-----------------------------------",
		"28", "-ydhbbhcy---yah+hey-----bc---ca---a+e--d+a---*1aa-bb5-*-?2345123?--123451234-12--%5--43-*-1aa-bb5-*-123451234--123451234---------------------------------------------",
		"54", "4100acc0031420ejha031**zzzzzzzzz-1%0abde024**150bid024--00+00+000-003y4+1y400--p4da1p---1+2-2g5-4+312--25--43--------------------------------------------------------",
		"27", "---yc++ay-----ybbcy-----1304*z524-1304*z524--1304*z524---34da15---%+2-2g5-4+312--25--%%-*-1aa-bb5-*--fh33j5----------------------------------------------------------",
		"66", "---+-d-+---cc2-++-44aac-+25511+*a**1zzzz43**--iy0000yy0-**zyyyzg---*d*zzzz**--**----*b*-----3a1-**----5341----++1155422++--------------------------------------------",
		"49", "-0a0b0c0d0e++0+0+0+0++0a0b0c0d0e0f0g0h0i0j0-000000000000?0?0?0?0?00+0+0+0+0+00000000000--02040105-302040105030-0?0?0?0?0?--------------------------------------------",
		"69", "-----1--------++++---------2------+0z++z0+--*h0z*a*z0f-?00*aa*00?*-40*bbb*05-340*cc*015-5320***0245152zzzz153--154112333--51222444-----------------------------------",
	};

	/// <summary>
	/// Returns the raw entry, so a shot count is text: stage 0's TouchTotal is "41", not an int.
	/// </summary>
	static public string Get(int stageNumber, DataOffset offset)
	{
		// The index is stageNumber * 2 + offset, so stage 3 gives data[6] ("27") and data[7]; a
		// stage below 0 or at stageTotal or above falls outside the array and throws.
		return data[stageNumber * (int)DataOffset.Total + (int)offset];
	}

	static public int stageTotal
	{
		// Integer division by 2: the 20 entries here give 10 stages, and a lone trailing entry
		// would not be counted.
		get { return data.Length / (int)DataOffset.Total; }
	}
}

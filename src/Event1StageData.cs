/*
 * Holds the event stages in one flat string array and finds them by stage index. DataOffset gives
 * each stage's slot order and, through Total, the stride between stages. Get and stageTotal assume
 * data holds whole pairs, so adding a stage means adding its shot count, then its layout string,
 * side by side.
 */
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
		/// <summary>
		/// TouchTotal is 0 and Blocks is 1; Total equals 2 only because it comes last, so a new
		/// slot has to be declared before it.
		/// </summary>
		TouchTotal,
		Blocks,
		Total,
	}

	/// <summary>
	/// Both start at -1, outside every valid index; Get uses its own stageNumber parameter, which
	/// hides this field.
	/// </summary>
	static public int worldNumber = -1;
	static public int stageNumber = -1;

	/// <summary>
	/// Entries alternate: the number of shots, then the 11 x 15 block layout of that stage.
	/// </summary>
	static public readonly string[] data = new string[]
	{
		"20", "---1aa1-------*------------------------------------------------------------------------------------------------------------------------------------------------------",
		"18", "---55--11----224b152---+33344555+-zzz-+-zzz---h--yy--j---a-----d----55*--*22--154---225--1%44--33%522233-11444-------------------------------------------------------",
		"55", "4100acc0031420ejha031**zzzzzzzzz-150abde024**150bid024---1h33j5-----e44*51e---12yyyy54--20+01*30+042**?--?**2--551---222---------------------------------------------",
		"26", "-4-1b+d5-1-4-1-ec-5-2-3-o--+--k-2322-24-122-ce-5-+-4-ac+--5ba4--+---2--+--5---?5-32-5?--45e31b44d22-4&-13-&2----4-5+2-5------52--------------------------------------",
		"48", "55*-jci-*115+--gh--+1-33*yyyyy*2-b3*1**1*2e-12-+1b1+-54--*2bd4*---003y4c1y400--34da15---1+2-2g5-4+312--25--43--------------------------------------------------------",
		"28", "3-5--+--1-2322-24-122-ce-5-+-4-ac+--5ba4--+---2--+--5--z-1+14+1-z-zz-22-41-zz-2g-33-f1---302-+-104-3002553004--------------------------------------------------------",
		"21", "------------e44ae55d----04c+b50--**04bd50**---+03e30+---22-33-11---30?-+-?04-300255300?-20+01*?0+042**?--3**2--551---222---------------------------------------------",
		"48", "-+-aaebb-+--+223311+---000-+-000--0+0--0+0---0dc0-0aa0-0d+c00e+d0--0230-0430--000--000---0ed0-0ba0-0e+d00b+a0--0450-0120--000--000-----------------------------------",
		"45", "450ca0ae031450j00f031--zzzzzzzzz---2ehgb5---z----+----zz--5514--a-z-?5b3b4?-zze00hi00dz-b--32g44--zz**+24+**z--------------------------------------------------------",
		"40", "-3f2---1d1--w2000055---*2yy*yy5*--33-**-%3---5?--1--32-5+3-43-3+2-5ce32514de2-zzzzzzzz--450ca0ae0314-2ehgb5-4--4-21135-4---2e32b5------------------------------------",
	};

	/// <summary>
	/// Gives back the entry as stored: stage 0's TouchTotal is the text "20", which has to be
	/// parsed to be used as a number.
	/// </summary>
	static public string Get(int stageNumber, DataOffset offset)
	{
		// Index = stageNumber * 2 + offset: stage 3's TouchTotal is data[6], "26", and its Blocks
		// is data[7]; a negative stage, or one at stageTotal or above, throws.
		return data[stageNumber * (int)DataOffset.Total + (int)offset];
	}

	static public int stageTotal
	{
		// The 20 entries divided by 2 give 10 stages; integer division would leave a lone extra
		// entry uncounted.
		get { return data.Length / (int)DataOffset.Total; }
	}
}

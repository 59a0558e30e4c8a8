/*
 * Holds per-stage data in one flat string table, with DataOffset.Total consecutive entries for
 * each stage.
 */
using UnityEngine;

public partial class StageData : MonoBehaviour {

    public static int stageNumber = 0;

    public static readonly string[] data;

    public enum DataOffset { TouchTotal = 0, Blocks, Total };

    public static string Get(int stageNumber,DataOffset offset) 
    {
        // Each stage spans Total (2) slots, so stage 3's Blocks entry is at index 3 * 2 + 1 = 7.
        return StageData.data[stageNumber * (int)DataOffset.Total + (int)offset];
    }

    public static int stageTotal
    {
        get { return (StageData.data.Length / (int)DataOffset.Total); }
    }

	private void Start()
    {

	}

    private void Update () {
	
	}
}

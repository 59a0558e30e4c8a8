using UnityEngine;

public partial class StageData : MonoBehaviour {

    public static int stageNumber = 0;

    public static readonly string[] data;

    public enum DataOffset { TouchTotal = 0, Blocks, Total };

    public static string Get(int stageNumber,DataOffset offset) 
    {
        return StageData.data[stageNumber * 2 + (int)offset];
    }

    public static int stageTotal
    {
        get { return (StageData.data.Length / 2); }
    }

	private void Start()
    {

	}

    private void Update () {
	
	}
}

using UnityEngine;

/// <summary>
/// Input name.
/// UIのLabelで入力された名前を3DのTextMeshへコピーする
/// コメントの通り作る途中で、UIのLabelの特徴で3DのTextMeshにコピペしてるだけ
/// </summary>
public class InputName : MonoBehaviour {
	/// <summary>
	/// 3DのテキストMesh
	/// </summary>
	public TextMesh textMesh;
	/// <summary>
	/// UIのラベル
	/// </summary>
	public UILabel uiLabel;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		UpdateInput ();
	}
	
	//入力情報を更新する
	void UpdateInput () {
		textMesh.text = uiLabel.text;
	}
}

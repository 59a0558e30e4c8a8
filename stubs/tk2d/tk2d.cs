// Stand-in for the 2D Toolkit plug-in: a sprite keeps its name and colour; nothing is drawn.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour { }

public class tk2dSprite : MonoBehaviour
{
	public string spriteName = string.Empty;
	public Color color = Color.white;
	public tk2dSpriteCollectionData collection;
	public void SetSprite(string name) { spriteName = name; }
}

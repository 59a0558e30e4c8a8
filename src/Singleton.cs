using UnityEngine;

/// <summary>
/// 静的な機能だけを持つコンポーネントの基本クラスです。
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
}

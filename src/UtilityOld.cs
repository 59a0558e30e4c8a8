/*
 * Static helpers for Unity scenes and strings, gathered on a MonoBehaviour subclass that keeps no
 * instance state. Hierarchy helpers walk a GameObject's transform children recursively to toggle
 * colliders, renderers and UISprite/UILabel components, find descendants by name or tag, and
 * attach UIDragCamera components to a UIDraggableCamera. Size helpers turn a textured Renderer, a
 * BoxCollider, a UILabel or a UISprite into a world-space Rect whose x is the left edge, whose y
 * is the top edge and whose height runs downward. GetObjectRect unions these rects over an object
 * and its descendants, and the vertical and horizontal sort routines use those sizes to stack a
 * parent's children against a child named "Background" and resize it to fit. String helpers cover
 * "#n" placeholder substitution, extraction of <tag>…</tag> contents, counted replacement, digit
 * extraction and concatenation, alongside small array, PlayerPrefs and file-reading helpers.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Collections.Generic;
using System.Resources;

/// <summary>
/// Every member is static, so callers use UtilityOld.Method without an instance. Because the class
/// declares its own static Destroy, calls meant for the engine's Destroy inside it are written as
/// UnityEngine.Object.Destroy.
/// </summary>
public class UtilityOld : MonoBehaviour
{
	/// <summary>
	/// Default tag name for the one-argument GetTagString, which therefore extracts the text
	/// between "&lt;tag&gt;" and "&lt;/tag&gt;".
	/// </summary>
	public const string GET_TAG_STRING = "tag";

	//	通常のVector3と同じデータを持つ新しいVector3を取得
	public static Vector3 NewVector3( Vector3 v )
	{
		// Vector3 is a struct, so this returns an independent value equal to v; a plain assignment
		// gives the same result.
		return new Vector3( v.x , v.y , v.z );
	}

	//	通常のQuaternionと同じデータを持つ新しいQuaternionを取得
	public static Quaternion NewQuaternion( Quaternion q )
	{
		// Components are copied in x, y, z, w order and no normalisation is applied.
		return new Quaternion( q.x , q.y , q.z , q.w );
	}

	//	オブジェクトをコピーする
	public static GameObject CopyGameObject( GameObject original )
	{
		//生成
		GameObject newObj = ( GameObject )Instantiate( original );
		
		//コピー
		newObj.name					= original.name;
		// original must be non-null, because Instantiate is called on it before anything else. The
		// clone is moved under the original's parent; Unity keeps the world pose when the parent
		// changes, so the local values shift.
		newObj.transform.parent		= original.transform.parent;
		// Local scale and position are copied only after the reparenting on the line above; copied
		// earlier, the reparenting would have changed them again.
		newObj.transform.localScale	= NewVector3( original.transform.localScale );
		newObj.transform.localPosition = NewVector3( original.transform.localPosition );
		
		//新規オブジェクト返す
		return newObj;
	}

	//	オブジェクトをコピーする
	public static Transform CopyTransform( Transform original )
	{
		//経路にオブジェクトが含まれない時
		if( original == null ) return null;
		
		//返す
		return CopyGameObject( original.gameObject ).transform;
	}

	//	オブジェクト破壊
	public static void Destroy( UnityEngine.Object obj )
	{
		//オブジェクトならば
		if( obj.GetType().Name == "GameObject" )
		{
			// Reached only when the runtime type's name is exactly "GameObject". obj must not be
			// null, because GetType is called on it first.
			GameObject gObject = ( GameObject )obj;

			// Detaching and renaming take effect at once, while Object.Destroy removes the object
			// only at the end of the current frame. Until then the object no longer counts among
			// its old parent's children, so walks such as GetAllChildren or GetGlobalChild run
			// later in the same frame skip it.
			gObject.transform.parent = null;
			gObject.name             = "DestroyObject";
			// Qualified with UnityEngine.Object so the call reaches the engine method; an
			// unqualified Destroy here would bind to this class's own static Destroy and call
			// itself.
			UnityEngine.Object.Destroy( gObject );
		}
		else
		{
			// Components and assets go straight to the engine's deferred Destroy without renaming.
			UnityEngine.Object.Destroy( obj );
		}
	}

	//	数値か判定
	public static bool IsNumeric( string stTarget )
	{
		// The parsed value is discarded; only the success flag is returned.
		float result; // float値だったら、値がここに入ってくる。
		// NumberStyles.Any accepts surrounding whitespace, a sign, grouping and decimal
		// separators, an exponent, parentheses and a currency symbol. The null provider means the
		// current culture's formats are used. "1e3" and " -2.5 " give true; "abc", "" and null
		// give false.
		return float.TryParse(stTarget,
		                      System.Globalization.
		                      NumberStyles.Any ,
		                      null,
		                      out result);
	
	}

	//	日本語文字列を保存
	public static void SaveJapanese( string key , string text )
	{
		//保存
		PlayerPrefs.SetString( key , System.Convert.ToBase64String( System.Text.Encoding.Unicode.GetBytes( text ) ) ); 
		// Text is stored as UTF-16 little-endian bytes encoded in Base64, so the PlayerPrefs value
		// is plain ASCII: "あ" (U+3042) becomes the bytes 42 30 and then "QjA=". Save writes the
		// preferences to storage immediately rather than waiting for the application to exit.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Reverses SaveJapanese: Base64 decode, then UTF-16 little-endian decode. An absent key reads
	/// as "", decodes to an empty byte array and so to "", and def is returned. A saved empty
	/// string therefore cannot be told apart from a missing key. A stored value that is not valid
	/// Base64 makes FromBase64String throw FormatException.
	/// </summary>
	public static string GetJapanese( string key , string def )
	{
		string saveText = System.Text.Encoding.Unicode.GetString( System.Convert.FromBase64String( PlayerPrefs.GetString( key ) ) );

		//エラー
		if( string.IsNullOrEmpty( saveText ) ) return def;
		return saveText;
	}

	//	すべてのコライダーOff
	public static void AllColliderOff( GameObject g )
	{
		//ブランク
		if( g == null )
		{
			// A null root ends the walk; the recursive calls always pass real children, so this
			// only concerns the caller's argument.
			return;
		}

		//子捜索
		for( int i = 0 ; i < g.transform.childCount ; i ++ ) AllColliderOff( g.transform.GetChild( i ).gameObject );

		//下層から try get the collider component 
		if( g.GetComponent<Collider>() != null )
		{
			// Children are handled first through the recursive call above, then g itself.
			// GetComponent returns a single Collider, so on an object carrying several colliders
			// only that one is disabled.
			g.GetComponent<Collider>().enabled = false;
		}
	}

	//	すべてのコライダーOn
	public static void AllColliderOn( GameObject g )
	{
		//ブランク
		if( g == null )
		{
			return;
		}

		//子捜索
		for( int i = 0 ; i < g.transform.childCount ; i ++ ) AllColliderOn( g.transform.GetChild( i ).gameObject );

		//下層から try get the collider component 
		if( g.GetComponent<Collider>() != null )
		{
			// Same post-order walk as AllColliderOff, with the same single Collider per object,
			// enabled instead of disabled.
			g.GetComponent<Collider>().enabled = true;
		}
	}


	//	下層探す
	public static GameObject GetGlobalChild( GameObject parent , string child )
	{
		//ブランク
		if( parent == null )
		{
			// A null parent returns null rather than throwing.
			return null;
		}

		//下層
		for( int i = 0 ; i <  parent.transform.childCount ; i ++ )
		{
			//名前取る
			GameObject shaveObject = parent.transform.GetChild( i ).gameObject;
			// Depth-first, pre-order search: each child's own name is compared before its subtree
			// is searched, and the first hit in child order wins. With children A (which has a
			// child named X) and X, searching for "X" returns A's child, not the direct child X.
			// The parent itself is never compared, and the comparison is exact and case-sensitive.
			string name            = shaveObject.name;

			//名前同じ
			if( name == child )
			{
				return parent.transform.GetChild( i ).gameObject;
			}

			//さらに下層
			shaveObject = GetGlobalChild( parent.transform.GetChild( i ).gameObject , child );

			//返す
			if( shaveObject != null )
			{
				return shaveObject;
			}
		}
		
		//失敗
		return null;
	}


	//	下層探す 全部見つける
	public static List<GameObject> GetGlobalTagChildren( GameObject parent , string child )
	{
		// Creates the result list and lets the recursive overload fill it. The result is empty,
		// not null, when parent is null or nothing matches.
		List<GameObject> tList = new List<GameObject>();
		GetGlobalTagChildren( tList , parent , child );
		return tList;
	}

	//	下層探す 全部見つける
	public static void GetGlobalTagChildren( List<GameObject> list , GameObject parent , string child )
	{
		//ブランク
		if( parent == null )
		{
			// A null parent leaves the given list untouched.
			return;
		}
		
		//下層
		for( int i = 0 ; i <  parent.transform.childCount ; i ++ )
		{
			//名前取る
			GameObject shaveObject = parent.transform.GetChild( i ).gameObject;
			// GameObject.tag is compared exactly with child. Matches are appended in pre-order, a
			// child before its own descendants, and parent itself is never tested.
			string tag             = shaveObject.tag;
			
			//名前同じ
			if( tag == child )
			{
				list.Add( parent.transform.GetChild( i ).gameObject );
			}

			//さらに下層
			GetGlobalTagChildren( list , parent.transform.GetChild( i ).gameObject , child );
		}
	}

	//	文字列あるか
	public static bool HasString( string target , string word )
	{
		//ブランク
		if( string.IsNullOrEmpty( word ) ) return false;
		// Either argument null or empty gives false. An empty word therefore reports false, even
		// though IndexOf("") would find it at 0.
		if( string.IsNullOrEmpty( target ) ) return false;

		//探す
		if( target.IndexOf( word ) >= 0 )
		{
			// IndexOf(string) compares using the current culture, not ordinally.
			return true;
		}
		
		return false;
	}

	//	下層のUIDragCameraを探して全てにカメラを設定
	public static void SetDragCamera( GameObject g , UIDraggableCamera camera )
	{
		//ブランク
		if( g == null ) return;

		//深さ低く
		for( int i = 0 ; i < g.transform.childCount ; i ++ )
		{
			//低く
			SetDragCamera( g.transform.GetChild( i ).gameObject , camera );

			//コンポネント取得
			UIDragCamera comp = g.transform.GetChild( i ).gameObject.GetComponent<UIDragCamera>();
			
			//存在したか
			if( comp != null ) comp.draggableCamera = camera;
		}
	}

	//	見えないように
	public static void Invisible( GameObject g )
	{
		//コライダー判定
		AllColliderOff( g );
		// Colliders across the subtree are disabled first, then InvisibleSearch switches off
		// renderers and widgets. The two walks are independent of each other.
		InvisibleSearch( g );
	}

	//	見えないように 探す
	public static void InvisibleSearch( GameObject g )
	{
		//对象空
		if( g == null ) return;

		//通常メッシュのレンダラーならば対象
		if( g.GetComponent<Renderer>() != null )
		{
			// Only the first Renderer returned by GetComponent is disabled. The UISprite checks
			// below are chained with else, so a UILabel is disabled only when the object has no
			// UISprite.
			g.GetComponent<Renderer>().enabled = false;
		}
		
		//Sprite ならば
		if( g.GetComponent<UISprite>() != null )
		{
			g.GetComponent<UISprite>().enabled = false;
		}
		else if( g.GetComponent<UISprite>() != null )
		{
			g.GetComponent<UISprite>().enabled = false;
		}
		else if( g.GetComponent<UISprite>() != null )
		{
			g.GetComponent<UISprite>().enabled = false;
		}
		else if( g.GetComponent<UILabel>() != null )
		{
			g.GetComponent<UILabel>().enabled = false;
		}
		
		//子供対象
		for( int i = 0 ; i < g.transform.childCount ; i ++ )
		{
			//低く
			GameObject child = g.transform.GetChild( i ).gameObject;

			//子供探索
			InvisibleSearch( child );

			//対象空
			if( child == null ) continue;

			//通常メッシュのレンダラーならば対象
			if( child.GetComponent<Renderer>() != null )
			{
				child.GetComponent<Renderer>().enabled = false;
			}

			//Sprite ならば
			if( child.GetComponent<UISprite>() != null )
			{
				child.GetComponent<UISprite>().enabled = false;
			}
			else if( child.GetComponent<UISprite>() != null )
			{
				child.GetComponent<UISprite>().enabled = false;
			}
			else if( child.GetComponent<UISprite>() != null )
			{
				child.GetComponent<UISprite>().enabled = false;
			}
			else if( child.GetComponent<UILabel>() != null )
			{
				child.GetComponent<UILabel>().enabled = false;
			}
		}
	}



	//	見えるように
	public static void Visible( GameObject g )
	{
		//コライダー判定
		AllColliderOn( g );
		// Counterpart of Invisible: colliders are re-enabled, then renderers and widgets.
		VisibleSearch( g );
	}
	
	//	見えるように 探す
	public static void VisibleSearch( GameObject g )
	{
		//对象空
		if( g == null ) return;

		//通常メッシュのレンダラーならば対象
		if( g.GetComponent<Renderer>() != null )
		{
			// g's Renderer is enabled here. The child loop below only touches UISprite and
			// UILabel, so child renderers are enabled by the recursive call made on each child.
			g.GetComponent<Renderer>().enabled = true;
		}
		
		//Sprite ならば
		if( g.GetComponent<UISprite>() != null )
		{
			g.GetComponent<UISprite>().enabled = true;
		}
		else if( g.GetComponent<UISprite>() != null )
		{
			g.GetComponent<UISprite>().enabled = true;
		}
		else if( g.GetComponent<UISprite>() != null )
		{
			g.GetComponent<UISprite>().enabled = true;
		}
		else if( g.GetComponent<UILabel>() != null )
		{
			g.GetComponent<UILabel>().enabled = true;
		}
		
		//子供対象
		for( int i = 0 ; i < g.transform.childCount ; i ++ )
		{
			//低く
			GameObject child = g.transform.GetChild( i ).gameObject;
			
			//対象空
			if( child == null ) continue;
			
			//Sprite ならば
			if( child.GetComponent<UISprite>() != null )
			{
				// Unlike InvisibleSearch, each child's widget is enabled before the recursion into
				// that child.
				child.GetComponent<UISprite>().enabled = true;
			}
			else if( child.GetComponent<UISprite>() != null )
			{
				child.GetComponent<UISprite>().enabled = true;
			}
			else if( child.GetComponent<UISprite>() != null )
			{
				child.GetComponent<UISprite>().enabled = true;
			}
			else if( child.GetComponent<UILabel>() != null )
			{
				child.GetComponent<UILabel>().enabled = true;
			}

			//子供探索
			VisibleSearch( child );
		}
	}

	//	#1に数字 #2に文字列 みたいに変えれる 新関数                                  #1 や #2がなければそのまま                        極力これ使用して！！
	public static string ReplaceText( string text , params object[] change )
	{
		//エラー
		if( change == null ) return string.Empty;
		
		// A null argument array yields "" even for non-empty text, and null or empty text yields
		// "".
		if( string.IsNullOrEmpty( text ) )
		{
			return string.Empty;
		}

		//入れ替え
		for( int i = change.Length - 1 ; i >= 0 ; i -- )
		{
			// A null argument leaves its "#n" marker in the text unchanged.
			if( change[i] == null ) continue;
			// Indices run from high to low so that "#12" is replaced before "#1"; in ascending
			// order, "#1" would consume the start of "#12" and leave a stray "2". With ("#1 of
			// #2", 3, 10), the loop first makes "#1 of 10", then "3 of 10". A replacement value
			// that itself contains a lower marker is replaced again by the later steps.
			text =  text.Replace( "#" + ( i + 1 ) , change[i].ToString() );
		}
		
		return text;
	}



	//	タグを探す tagは<tag>textを学校</tag>
	public static string[] GetTagString( string text )
	{
		// Uses the constant, so the default pattern is <tag>…</tag>.
		return GetTagString( text , GET_TAG_STRING );
	}

	//	タグを探す
	public static string[] GetTagString( string text , string tag )
	{
		///エラー
		if( string.IsNullOrEmpty( text ) ) return null;
		// Returns null for empty text or an empty tag. When the text simply has no match, the
		// result is an empty array.
		if( string.IsNullOrEmpty( tag ) )  return null;
		
		//データ作成
		Regex reg = new Regex( StringUnion( "<" , tag , ">(.*?)</" , tag , ">" ) , RegexOptions.Singleline ) ;
		// The pattern is "<" + tag + ">(.*?)</" + tag + ">". The lazy group stops at the first
		// closing tag, and Singleline lets "." span newlines. tag is inserted without escaping, so
		// regex metacharacters in it act as pattern syntax. With nested
		// "<tag>a<tag>b</tag>c</tag>", the single match yields "a<tag>b".
		MatchCollection matches = reg.Matches( text ) ;
		// Matches come from the original text, but each pass also deletes the first occurrence of
		// the just-matched "<tag>value</tag>" from a working copy. If an identical segment is
		// still present, the method recurses on that copy, appends the recursive result and stops.
		// For "<tag>a</tag><tag>b</tag><tag>a</tag>": "a" is added, the copy becomes
		// "<tag>b</tag><tag>a</tag>", and the recursion returns b and a, giving a, b, a. Without
		// duplicates, the loop just collects each group in order.
		List<string> stringList = new List< string >();
		
		//データ取得
		foreach( Match ma in matches )
		{
			//リストに追加
			stringList.Add( ma.Groups[1].Value );
			
			//リストに追加した文字列を置換
			text = StringReplace( text , StringUnion( "<" , tag , ">" , stringList[ stringList.Count - 1 ] , "</" , tag , ">" ) , string.Empty , 1 );
			
			//まだ文字列が存在するか
			if( UtilityOld.HasString( text , StringUnion( "<" , tag , ">" , stringList[ stringList.Count - 1 ] , "</" , tag , ">" ) ) &&
			    string.IsNullOrEmpty( text ) == false )
			{
				//もう一度
				string[] valueList = GetTagString( text , tag );
				
				//正常か
				if( stringList != null && stringList.Count > 0 &&
				    valueList != null && valueList.Length > 0 )
				{
					//リスト代入
					for( int i = 0 ; i < valueList.Length ; i ++ )
					{
						//リストに加える
						stringList.Add( valueList[i] );
					}
					
					//終了
					break;
				}
			}
		}
		
		// Entries follow the document order of the tag occurrences.
		return stringList.ToArray();
	}

	//	タグを探す
	public static string[] GetTagStringHas( string text , string tag )
	{
		///エラー
		if( string.IsNullOrEmpty( text ) ) return null;
		// Same null rules as GetTagString.
		if( string.IsNullOrEmpty( tag ) )  return null;
		
		//データ作成
		Regex reg = new Regex( StringUnion( "<" , tag , ">(.*?)</" , tag , ">" ) , RegexOptions.Singleline ) ;
		// Same pattern and working-copy recursion as GetTagString, except that each entry keeps
		// its enclosing tags: "<tag>a</tag>" instead of "a".
		MatchCollection matches = reg.Matches( text ) ;
		List<string> stringList = new List< string >();
		
		//データ取得
		foreach( Match ma in matches )
		{
			//リストに追加
			stringList.Add( StringUnion( "<" , tag , ">" , ma.Groups[1].Value , "</" , tag , ">" ) );
			
			//リストに追加した文字列を置換
			text = StringReplace( text , stringList[ stringList.Count - 1 ] , string.Empty , 1 );
			
			//まだ文字列が存在するか
			if( UtilityOld.HasString( text , stringList[ stringList.Count - 1 ] ) &&
			    string.IsNullOrEmpty( text ) == false )
			{
				//もう一度
				string[] valueList = GetTagStringHas( text , tag );
				
				//正常か
				if( stringList != null && stringList.Count > 0 &&
				    valueList != null && valueList.Length > 0 )
				{
					//リスト代入
					for( int i = 0 ; i < valueList.Length ; i ++ )
					{
						//リストに加える
						stringList.Add( valueList[i] );
					}
					
					//終了
					break;
				}
			}
		}
		
		return stringList.ToArray();
	}

	//	Shift_JIS to Unicode
	public static string EncodeShiftJisToUnicode8( byte[] bytes )
	{
		// Decodes the bytes with the Shift_JIS code page and returns the resulting string.
		// Encoding.GetEncoding throws when the running platform provides no encoding by that name.
		return Encoding.GetEncoding( "Shift_JIS" ).GetString( bytes ) ;
	}

	//	縦の大きさを図る
	public static Vector2 GetObjectVerticalSize( GameObject gameObject )
	{
		//判定
		List<GameObject> children = GetAllChildren( gameObject );
		// Only descendants are measured; the object itself is not in GetAllChildren's list, unlike
		// GetObjectRect, which appends it. A null object gives Vector2.zero.
		if( children == null ) return Vector2.zero;
		
		//bag
		Vector2 verticalOffSet = Vector2.zero;
		// x keeps the widest width and y sums the heights, ignoring positions and pivots. Each
		// descendant contributes through the first source with positive width and height, tried in
		// the order texture, UILabel, UISprite, sliced UISprite, BoxCollider. Descendants sized
		// 2×1 and 3×0.5 give (3, 1.5).
		Rect objectRect        = new Rect( 0 , 0 , 0 , 0 );
		
		//算出
		for( int i = 0 ; i < children.Count ; i ++ )
		{
			if( children[i] == null ) continue;
			
			//getならではここ
			objectRect = GetTextureObjectRect( children[i].gameObject );
			
			//TextureObject判定
			if( objectRect.height > 0 &&
			    objectRect.width  > 0 )
			{
				//足して横塗りは大きさのみ　ピボットは見ていない
				verticalOffSet = new Vector2( verticalOffSet.x , verticalOffSet.y + objectRect.height );
				
				//横幅は最大値
				if( verticalOffSet.x < objectRect.width ) verticalOffSet = new Vector2( objectRect.width , verticalOffSet.y );
				// The continue makes a descendant with several sized components count only once.
				continue;
			}
			
			//getならではここ
			objectRect = GetUILabelObjectRect( children[i].gameObject );
			
			//UILabel判定
			if( objectRect.height > 0 &&
			    objectRect.width  > 0 )
			{
				//足して横塗りは大きさのみ　ピボットは見ていない
				verticalOffSet = new Vector2( verticalOffSet.x , verticalOffSet.y + objectRect.height );
				
				//横幅は最大値
				if( verticalOffSet.x < objectRect.width ) verticalOffSet = new Vector2( objectRect.width , verticalOffSet.y );
				continue;
			}
			
			//getならではここ
			objectRect = GetUISpriteObjectRect( children[i].gameObject );
			
			//UISprite判定
			if( objectRect.height > 0 &&
			    objectRect.width  > 0 )
			{
				//足して横塗りは大きさのみ　ピボットは見ていない
				verticalOffSet = new Vector2( verticalOffSet.x , verticalOffSet.y + objectRect.height );
				
				//横幅は最大値
				if( verticalOffSet.x < objectRect.width ) verticalOffSet = new Vector2( objectRect.width , verticalOffSet.y );
				continue;
			}
			
			//getならではここ
			objectRect = GetUISlicedSpriteObjectRect( children[i].gameObject );
			
			//UISpriteSlice判定
			if( objectRect.height > 0 &&
			    objectRect.width  > 0 )
			{
				//足して横塗りは大きさのみ　ピボットは見ていない
				verticalOffSet = new Vector2( verticalOffSet.x , verticalOffSet.y + objectRect.height );
				
				//横幅は最大値
				if( verticalOffSet.x < objectRect.width ) verticalOffSet = new Vector2( objectRect.width , verticalOffSet.y );
				continue;
			}
			
			//getならではここ
			objectRect = GetBoxColliderObjectRect( children[i].gameObject );
			
			//BoxCollider判定
			if( objectRect.height > 0 &&
			    objectRect.width  > 0 )
			{
				//足して横塗りは大きさのみ　ピボットは見ていない
				verticalOffSet = new Vector2( verticalOffSet.x , verticalOffSet.y + objectRect.height );
				
				//横幅は最大値
				if( verticalOffSet.x < objectRect.width ) verticalOffSet = new Vector2( objectRect.width , verticalOffSet.y );
				continue;
			}
		}
		
		//戻す
		return verticalOffSet;
	}


	//	何かしらの大きさ基準を図る
	public static Rect GetObjectRect( GameObject gameObject )
	{
		//判定
		List<GameObject> children = GetAllChildren( gameObject );
		// A null object gives an empty Rect at the origin.
		if( children == null ) return new Rect( 0 , 0 , 0 , 0 );

		//対象配列にいれておく
		children.Add( gameObject );
		
		//bag
		Rect verticalOffSet = new Rect( 0 , 0 , 0 , 0 );
		Rect objectRect     = new Rect( 0 , 0 , 0 , 0 );
		// The first sized rect is taken whole instead of being unioned with the initial zero rect,
		// which would stretch the bounds to include the world origin. Each object is tried as
		// texture, BoxCollider, UILabel, UISprite, then sliced UISprite, and the first source with
		// positive width and height is used. If nothing is sized, the result stays a zero rect.
		bool first          = true;
		
		//算出
		for( int i = 0 ; i < children.Count ; i ++ )
		{
			objectRect = new Rect( 0 , 0 , 0 , 0 );
			
			if( children[i] == null ) continue;
			
			//getならではここ
			objectRect = GetTextureObjectRect( children[i].gameObject );
			
			//TextureObject判定
			if( objectRect.width  > 0 &&
			    objectRect.height > 0 )
			{
				//初回
				if( first == true )
				{
					first = false;
					verticalOffSet = objectRect;
				}
				else
				{
					// Later rects widen the running bounds through GetObjectRectSupport.
					verticalOffSet = GetObjectRectSupport( verticalOffSet , objectRect );
				}
				continue;
			}

			//getならではここ
			objectRect = GetBoxColliderObjectRect( children[i].gameObject );

			//BoxCollider判定
			if( objectRect.width  > 0 &&
			    objectRect.height > 0 )
			{
				//初回
				if( first == true )
				{
					first = false;
					verticalOffSet = objectRect;
				}
				else
				{
					verticalOffSet = GetObjectRectSupport( verticalOffSet , objectRect );
				}
				continue;
			}
			
			//getならではここ
			objectRect = GetUILabelObjectRect( children[i].gameObject );
			
			//UILabel判定
			if( objectRect.width  > 0 &&
			    objectRect.height > 0 )
			{
				//初回
				if( first == true )
				{
					first = false;
					verticalOffSet = objectRect;
				}
				else
				{
					verticalOffSet = GetObjectRectSupport( verticalOffSet , objectRect );
				}
				continue;
			}
			
			//getならではここ
			objectRect = GetUISpriteObjectRect( children[i].gameObject );
			
			//UISprite判定
			if( objectRect.width  > 0 &&
			    objectRect.height > 0 )
			{
				//初回
				if( first == true )
				{
					first = false;
					verticalOffSet = objectRect;
				}
				else
				{
					verticalOffSet = GetObjectRectSupport( verticalOffSet , objectRect );
				}
				continue;
			}
			
			//getならではここ
			objectRect = GetUISlicedSpriteObjectRect( children[i].gameObject );
			
			//UISpriteSlice判定
			if( objectRect.width  > 0 &&
			    objectRect.height > 0 )
			{
				//初回
				if( first == true )
				{
					first = false;
					verticalOffSet = objectRect;
				}
				else
				{
					verticalOffSet = GetObjectRectSupport( verticalOffSet , objectRect );
				}
				continue;
			}
		}
		
		//戻す
		return verticalOffSet;
	}

	//--------------------------------------------------GetRect開始--------------------------------------------------
	//ここのサポート
	public static Rect GetObjectRectSupport( Rect originalRect , Rect newRect )
	{
		//データ代入
		float maxTop    = originalRect.y;
		// Both rects follow this file's convention: x is the left edge, y is the top edge and
		// height extends downward, so the bottom is y minus height. The max… locals start as
		// originalRect's edges and become the union; the min… locals hold newRect's edges.
		float maxBottom = originalRect.y - originalRect.height;
		float maxLeft   = originalRect.x;
		float maxRight  = originalRect.x + originalRect.width;

		//子供
		float minTop    = newRect.y;
		float minBottom = newRect.y - newRect.height;
		float minLeft   = newRect.x;
		float minRight  = newRect.x + newRect.width;

		//大きさ算出
		if( minLeft   < maxLeft   ) maxLeft   = minLeft;
		// Each edge is widened to cover newRect: left and bottom take the smaller value, right and
		// top the larger. Original (0, 0, 2, 1) spans left 0, right 2, top 0, bottom −1. New (1,
		// 2, 2, 1) spans x from 1 to 3 and y from 2 down to 1. The union is Rect(0, 2, 3, 3).
		if( maxRight  < minRight  ) maxRight  = minRight;
		if( minTop    > maxTop    ) maxTop    = minTop;
		if( maxBottom > minBottom ) maxBottom = minBottom;

		//返す
		return new Rect( maxLeft , maxTop , maxRight - maxLeft , maxTop - maxBottom );
	}
	//--------------------------------------------------GetRect終了--------------------------------------------------

	//	底面指定
	public static float GetObjectBottomPosition( GameObject gameObject )
	{
		//判定
		List<GameObject> children = GetAllChildren( gameObject );
		// A null object gives 0, which is also the result when no descendant has a sized source.
		// The object itself is not measured.
		if( children == null ) return 0;

		// max holds the lowest bottom found so far; isFirst lets the first bottom be taken even
		// when it lies above 0.
		float max       = 0;
		bool isFirst    = true;
		Rect objectRect = new Rect( 0 , 0 , 0 , 0 );
		
		//算出
		for( int i = 0 ; i < children.Count ; i ++ )
		{
			if( children[i] == null ) continue;
			
			//getならではここ
			objectRect = GetTextureObjectRect( children[i].gameObject );
			
			//TextureObject判定
			if( objectRect.height > 0 )
			{
				//最低値カンマ
				if( max > objectRect.y - objectRect.height || isFirst == true )
				{
					// Unlike the size loops, there is no continue, so every source on a descendant
					// competes, and only height must be positive. A sprite at y 1 with height 4
					// has rect.y 3 and a bottom of 3 − 4 = −1.
					max = objectRect.y - objectRect.height;
					isFirst = false;
				}
			}
			
			//getならではここ
			objectRect = GetBoxColliderObjectRect( children[i].gameObject );
			
			//BoxCollider判定
			if( objectRect.height > 0 )
			{
				//最低値カンマ
				if( max > objectRect.y - objectRect.height || isFirst == true )
				{
					max = objectRect.y - objectRect.height;
					isFirst = false;
				}
			}
			
			//getならではここ
			objectRect = GetUILabelObjectRect( children[i].gameObject );
			
			//UILabel判定
			if( objectRect.height > 0 )
			{
				//最低値カンマ
				if( max > objectRect.y - objectRect.height || isFirst == true )
				{
					max = objectRect.y - objectRect.height;
					isFirst = false;
				}
			}
			
			//getならではここ
			objectRect = GetUISpriteObjectRect( children[i].gameObject );
			
			//UISprite判定
			if( objectRect.height > 0 )
			{
				//最低値カンマ
				if( max > objectRect.y - objectRect.height || isFirst == true )
				{
					max = objectRect.y - objectRect.height;
					isFirst = false;
				}
			}
			
			//getならではここ
			objectRect = GetUISlicedSpriteObjectRect( children[i].gameObject );
			
			//UISpriteSlice判定
			if( objectRect.height > 0 )
			{
				//最低値カンマ
				if( max > objectRect.y - objectRect.height || isFirst == true )
				{
					max = objectRect.y - objectRect.height;
					isFirst = false;
				}
			}
		}
		
		//戻す
		return max;
	}





	//----------------------------------------------子供取得関連----------------------------------------------
	//	currentcy object all children get
	public static List<GameObject> GetAllChildren( GameObject gameObject )
	{
		//faild
		if( gameObject == null ) return null;
		
		//bag
		List<GameObject> children = new List<GameObject>();
		
		//roopに委譲
		GetAllChildrenRoop( gameObject , children );
		
		//戻す
		return children;
	}

	//	currentcy object all children get roop
	public static void GetAllChildrenRoop( GameObject gameObject , List<GameObject> children )
	{
		//faild
		if( children   == null ) return ;
		// A null list or object ends the call and leaves the list unchanged.
		if( gameObject == null ) return;
		
		//再帰する
		for( int i = 0 ; i < gameObject.transform.childCount ; i ++ )
		{
			//対象がnullならば
			Transform t = gameObject.transform.GetChild( i );
			// Each child's descendants are added before the child itself, and siblings keep their
			// order. For P with children A (which has A1) and B, the list becomes A1, A, B; P
			// itself is not added.
			if( t == null ) continue;
			
			//再帰して上位から格納
			GetAllChildrenRoop( t.gameObject , children );
			
			//対象の型で配列に格納
			children.Add( t.gameObject );
		}
	}
	//----------------------------------------------終了----------------------------------------------









	//---------------------------------------getする大きさ---------------------------------------
	//テキュスチャ基準の大きさで枠を作成する
	public static Rect GetTextureObjectRect( GameObject gameObject )
	{
		// Returns a zero rect unless the object has a Renderer whose material has a main texture.
		if( gameObject == null ) return new Rect( 0 , 0 , 0 , 0 );
		if( gameObject.GetComponent<Renderer>() == null ) return new Rect( 0 , 0 , 0 , 0 );
		// Reading Renderer.material gives the renderer its own material instance, so these checks
		// can create a per-renderer material copy as a side effect.
		if( gameObject.GetComponent<Renderer>().material == null ) return new Rect( 0 , 0 , 0 , 0 );
		if( gameObject.GetComponent<Renderer>().material.mainTexture == null ) return new Rect( 0 , 0 , 0 , 0 );
		
		// The world size is taken straight from lossyScale, which matches the drawn extent only
		// for a mesh that spans one unit per axis.
		Vector3 size = GetTextureObjectScale( gameObject );
		Vector3 pos = gameObject.transform.position;

		// The rect is centred on the transform: x is the left edge and y the top edge. Position
		// (4, 2) with scale (2, 1) gives Rect(3, 2.5, 2, 1).
		return new Rect( pos.x - size.x * 0.5f , gameObject.transform.position.y + size.y * 0.5f , size.x , size.y );
	}
	
	//テキュスチャ基準の大きさに変更しgetする
	public static Vector3 GetTextureObjectScale( GameObject gameObject )
	{
		if( gameObject == null ) return Vector3.zero;
		if( gameObject.GetComponent<Renderer>() == null ) return Vector3.zero;
		if( gameObject.GetComponent<Renderer>().material == null ) return Vector3.zero;
		if( gameObject.GetComponent<Renderer>().material.mainTexture == null ) return Vector3.zero;
		
		// Returns the world scale only when the same texture checks pass; otherwise it returns
		// zero.
		return NewVector3( gameObject.transform.lossyScale );
	}
	
	//BoxCollider基準の大きさで枠を作成する
	public static Rect GetBoxColliderObjectRect( GameObject gameObject )
	{
		if( gameObject == null ) return new Rect( 0 , 0 , 0 , 0 );
		
		BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
		if( boxCollider == null ) return new Rect( 0 , 0 , 0 , 0 );
		
		//大きさ取得
		Vector3 size = GetBoxColliderObjectScale( gameObject );
		
		
		//枠を作る
		Vector3 pos  = gameObject.transform.position;
		// bounds.size is the collider's world-space axis-aligned box, so rotation and scale are
		// included. The rect is centred on the transform's position rather than on bounds.center,
		// so a collider with an offset centre is not shifted.
		return new Rect( pos.x - size.x * 0.5f , gameObject.transform.position.y + size.y * 0.5f , size.x , size.y );
	}
	//BoxCollider基準の大きさで枠を作成する
	public static Vector3 GetBoxColliderObjectScale( GameObject gameObject )
	{
		if( gameObject == null ) return Vector3.zero;
		
		BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
		if( boxCollider == null ) return Vector3.zero;
		
		// The same world bounds size is used here as in the rect above.
		return NewVector3( boxCollider.bounds.size );
	}
	
	//UILabel基準の大きさで四角を作成する
	public static Rect GetUILabelObjectRect( GameObject gameObject )
	{
		if( gameObject == null ) return new Rect( 0 , 0 , 0 , 0 );
		UILabel label = gameObject.GetComponent<UILabel>();
		if( label == null ) return new Rect( 0 , 0 , 0 , 0 );
		
		//大きさ取得
		Vector3 size = GetUILabelObjectScale( gameObject );
		
		//基準取得
		Vector3 position = NewVector3( gameObject.transform.position );
		// Half extents are used to move from the pivot to the top-left corner.
		Vector2 halfSize = new Vector2( size.x , size.y ) * 0.5f;
		
		//算出 
		Vector2 topLeftPosition = Vector2.zero;
		// Converts the label's pivot point to its top-left corner. Horizontally, left pivots keep
		// x, centre pivots subtract half the width and right pivots the full width. Vertically,
		// top pivots keep y, middle ones add half the height and bottom ones the full height. A
		// centre pivot at (0, 0) with size (4, 2) gives a top-left corner of (−2, 1). A pivot
		// value not listed leaves the corner at (0, 0).
		switch( label.pivot ) 
		{
		case UIWidget.Pivot.TopLeft:
			topLeftPosition     = new Vector2( position.x , position.y );
			break;
		case UIWidget.Pivot.Top:
			topLeftPosition     = new Vector2( position.x - halfSize.x , position.y );
			break;
		case UIWidget.Pivot.TopRight:
			topLeftPosition     = new Vector2( position.x - halfSize.x * 2 , position.y );
			break;
		case UIWidget.Pivot.Left:
			topLeftPosition     = new Vector2( position.x , position.y + halfSize.y );
			break;
		case UIWidget.Pivot.Center:
			topLeftPosition     = new Vector2( position.x - halfSize.x , position.y + halfSize.y );
			break;
		case UIWidget.Pivot.Right:
			topLeftPosition     = new Vector2( position.x - halfSize.x * 2 , position.y + halfSize.y );
			break;
		case UIWidget.Pivot.BottomLeft:
			topLeftPosition     = new Vector2( position.x , position.y + halfSize.y * 2 );
			break;
		case UIWidget.Pivot.Bottom:
			topLeftPosition     = new Vector2( position.x - halfSize.x , position.y + halfSize.y * 2 );
			break;
		case UIWidget.Pivot.BottomRight:
			topLeftPosition     = new Vector2( position.x - halfSize.x * 2 , position.y + halfSize.y * 2 );
			break;
		}

		return new Rect( topLeftPosition.x , topLeftPosition.y , size.x , size.y );
	}
	
	//UILabel基準の大きさで四角を作成する
	public static Vector3 GetUILabelObjectScale( GameObject gameObject )
	{
		if( gameObject == null ) return Vector3.zero;
		UILabel label = gameObject.GetComponent<UILabel>();
		if( label == null ) return Vector3.zero;
		
		// Width and height are the world scale multiplied by the label's relativeSize on those
		// axes; z is the world scale alone. lossyScale (20, 20, 1) with relativeSize (3, 1) gives
		// (60, 20, 1).
		Vector3 tempScale = gameObject.transform.lossyScale;
		return new Vector3( tempScale.x * label.relativeSize.x , gameObject.transform.lossyScale.y * label.relativeSize.y , gameObject.transform.lossyScale.z );
	}
	
	//UILabel基準の大きさで四角を作成する
	public static Vector3 GetUILabelObjectLocalScale( GameObject gameObject )
	{
		if( gameObject == null ) return Vector3.zero;
		UILabel label = gameObject.GetComponent<UILabel>();
		if( label == null ) return Vector3.zero;
		
		Vector3 tempScale = gameObject.transform.localScale;
		// Same product as GetUILabelObjectScale but with localScale, so parent scaling is not
		// included.
		return new Vector3( tempScale.x * label.relativeSize.x , gameObject.transform.localScale.y * label.relativeSize.y , gameObject.transform.localScale.z );
	}
	
	//UISprite基準の大きさで四角を作成する
	public static Rect GetUISpriteObjectRect( GameObject gameObject )
	{
		if( gameObject == null ) return new Rect( 0 , 0 , 0 , 0 );
		UISprite sprite = gameObject.GetComponent<UISprite>();
		if( sprite == null ) return new Rect( 0 , 0 , 0 , 0 );
		
		//大きさ取得
		Vector3 size = GetUISpriteObjectScale( gameObject );
		
		//枠返す
		Vector3 pos = gameObject.transform.position;
		// Same centred layout as the texture rect, with lossyScale as the size.
		return new Rect( pos.x - size.x * 0.5f , gameObject.transform.position.y + size.y * 0.5f , size.x , size.y );
	}
	
	//UISprite基準の大きさで四角を作成する
	public static Vector3 GetUISpriteObjectScale( GameObject gameObject )
	{
		if( gameObject == null ) return Vector3.zero;
		UISprite sprite = gameObject.GetComponent<UISprite>();
		if( sprite == null ) return Vector3.zero;
		
		// The size is lossyScale whenever a UISprite is present.
		return NewVector3( gameObject.transform.lossyScale );
	}
	
	//UISpriteSlice基準の大きさで四角を作成する
	public static Rect GetUISlicedSpriteObjectRect( GameObject gameObject )
	{
		if( gameObject == null ) return new Rect( 0 , 0 , 0 , 0 );
		UISprite sprite = gameObject.GetComponent<UISprite>();
		if( sprite == null ) return new Rect( 0 , 0 , 0 , 0 );
		
		//大きさ取得
		Vector3 size = GetUISlicedSpriteObjectScale( gameObject );

		//枠返す
		Vector3 pos = gameObject.transform.position;
		return new Rect( pos.x - size.x * 0.5f , gameObject.transform.position.y + size.y * 0.5f , size.x , size.y );
	}
	
	//UISlice基準の大きさで四角を作成する
	public static Vector3 GetUISlicedSpriteObjectScale( GameObject gameObject )
	{
		// Reads the same UISprite and lossyScale as GetUISpriteObjectScale, so both rect functions
		// give equal results for the same object.
		if( gameObject == null ) return Vector3.zero;
		UISprite sprite = gameObject.GetComponent<UISprite>();
		if( sprite == null ) return Vector3.zero;
		
		return NewVector3( gameObject.transform.lossyScale );
	}
	//---------------------------------------大きさget関連 ここまで---------------------------------------











	/// <summary>
	/// First of all, Get the replacement text.By string.Replace method.  
	/// Next,  Get the replacement text by searching original string based on specified parameters.  
	/// Last,  Set the text by arrangement.notation of this example is C#  
	/// </summary>  
	/// <param name="input">The string being searched the character string being replaced</param>  
	/// <param name="oldValue">The character string desired to change</param>  
	/// <param name="newValue">The character string after a change</param>  
	/// <param name="count">Max time of replacement. When specifying "0", replacement will not be carried out. When specifying "-1", replacement will be carried out many times.</param>  
	/// <returns>The result of a replacement is carried out and a result returns</returns>  
	public static string StringReplace( string input , string oldValue , string newValue , int count , CompareInfo compInfo , CompareOptions compOptions )
	{
		// Returns input unchanged for null or empty input or oldValue, and when count is 0. A
		// negative count never equals replaceCount, so -1, or any negative value, replaces every
		// occurrence.
		if ( input == null || input.Length == 0 || oldValue == null || oldValue.Length == 0 || count == 0 )
		{
			return input ;
		}
		// A null CompareInfo also overrides compOptions with Ordinal.
		if ( compInfo == null )
		{
			// if CompareInfo is null, use InvariantCulture sorting order.  
			compInfo    = CultureInfo.InvariantCulture.CompareInfo ;
			// if CompareInfo is null, use ordinal comparison.  
			compOptions = CompareOptions.Ordinal ;
		}
		int inputLength          = input.Length ;
		int oldValueLength       = oldValue.Length ;
		// Capacity starts at the input length and grows when newValue is longer than oldValue.
		StringBuilder sb         = new StringBuilder( inputLength ) ;
		int index                = 0 ;
		int oldIndex             = - 1 ;
		int replaceCount         = 0 ;
		
		do
		{
			// Searches from index, the position just after the previous match, using the given
			// comparison.
			oldIndex = compInfo.IndexOf( input , oldValue , index , compOptions ) ;
			// When no further match exists, the rest of the input is copied unchanged and the loop
			// ends.
			if ( oldIndex < 0 )
			{
				// If oldValue can't be found on string, operated only ones, continue operation.  
				sb.Append( input.Substring( index ) ) ;
				break ;
			}
			// replace string.  
			sb.Append( input.Substring( index , ( oldIndex - index ) ) ) ;
			sb.Append( newValue ) ;
			
			// Skipping past the whole match keeps matches non-overlapping and never rescans
			// inserted newValue text. Replacing "aa" with "b" in "aaa" finds index 0, appends "b",
			// moves to 2, finds nothing and appends "a", giving "ba". When a match ends at the
			// last character, index equals the length and the loop ends with nothing more to
			// append.
			index = oldIndex + oldValueLength ;
			
			// increase replacement time.  
			replaceCount ++ ;
			
			// Once count replacements are done, the remainder is copied untouched. With count 1,
			// replacing "a" with "b" in "a-a-a" gives "b-a-a".
			if ( replaceCount == count )
			{
				// when replacement time reaches to count, replace text for remainder, and leave.  
				sb.Append( input.Substring( index ) ) ;
				break ;
			}
		}while ( index < inputLength ) ;
		
		return sb.ToString() ;
	}
	
	/// <summary>
	/// The case-insensitive path uses OrdinalIgnoreCase and the case-sensitive path uses Ordinal;
	/// neither applies culture-specific rules.
	/// </summary>
	public static string StringReplace( string input , string oldValue , string newValue , int count , bool ignoreCase )
	{
		if ( ignoreCase )
		{
			return StringReplace( input , oldValue , newValue , count , CultureInfo.InvariantCulture.CompareInfo , CompareOptions.OrdinalIgnoreCase ) ;
		}
		else
		{
			return StringReplace( input , oldValue , newValue , count , CultureInfo.InvariantCulture.CompareInfo , CompareOptions.Ordinal ) ;
		}
	}
	
	/// <summary>
	/// Ordinal and case-sensitive. GetTagString and GetTagStringHas call this overload with count 1
	/// to remove just the first occurrence.
	/// </summary>
	public static string StringReplace( string input , string oldValue , string newValue , int count )
	{
		return StringReplace( input , oldValue , newValue , count , CultureInfo.InvariantCulture.CompareInfo , CompareOptions.Ordinal ) ;
	}

	/// <summary>---------------------ピボットTOP固定でソートする---------------
	/// Sorts the ogject pivot top.
	/// </summary>
	/// <param name="pivot">Pivot.</param>
	/// <param name="list">List.</param>
	public static void SortOgjectPivotTop( GameObject pivot , List<GameObject> list )
	{
		//失敗
		if( pivot == null ) return;
		// A null or empty list leaves everything unchanged.
		if( list  == null ) return;
		if( list.Count <= 0 ) return;

		//初期化
		Rect objectRect = new Rect ( 0, 0, 0, 0 );
		float tempY;
		int i;

		// The cursor starts at the pivot's top edge, position.y plus half its world y scale. This
		// equals the drawn top only for a mesh one unit high.
		tempY = pivot.transform.position.y + pivot.transform.lossyScale.y * 0.5f ;

		for( i = 0 ; i < list.Count ; i ++ )
		{
			//対称null
			if( list[i]   == null ) continue;
			// The pivot is skipped if it appears in the list.
			if( pivot     == list[i] ) continue;

			//getならではここ
			objectRect = GetTextureObjectRect( list[i].gameObject );
			
			//TextureObject判定
			if( objectRect.height > 0 &&
			    objectRect.width  > 0 )
			{
				// Items are stacked downward in list order, not by position. Each is centred half
				// its height below the cursor, which then drops by the full height; x and z stay.
				// A pivot at y 0 with a y scale of 2 starts the cursor at 1; heights 0.5 and 1
				// give centres 0.75 and 0 and leave the cursor at −0.5. Items with no sized source
				// neither move nor advance the cursor.
				list[i].transform.position  = new Vector3( list[i].transform.position.x , tempY - objectRect.height * 0.5f , list[i].transform.position.z );
				tempY -= objectRect.height;
				continue;
			}
			
			//UILabel判定
			objectRect = GetUILabelObjectRect( list[i].gameObject );
			
			if( objectRect.height > 0 &&
			    objectRect.width  > 0 )
			{
				list[i].transform.position  = new Vector3( list[i].transform.position.x , tempY - objectRect.height * 0.5f , list[i].transform.position.z );
				tempY -= objectRect.height;
				continue;
			}
			
			//UISprite判定
			objectRect = GetUISpriteObjectRect( list[i].gameObject );
			
			if( objectRect.height > 0 &&
			    objectRect.width  > 0 )
			{
				list[i].transform.position  = new Vector3( list[i].transform.position.x , tempY - objectRect.height * 0.5f , list[i].transform.position.z );
				tempY -= objectRect.height;
				continue;
			}
			
			//UISpriteSlice判定
			objectRect = GetUISlicedSpriteObjectRect( list[i].gameObject );
			
			if( objectRect.height > 0 &&
			    objectRect.width  > 0 )
			{
				list[i].transform.position  = new Vector3( list[i].transform.position.x , tempY - objectRect.height * 0.5f , list[i].transform.position.z );
				tempY -= objectRect.height;
				continue;
			}
			
			//BoxCollider判定
			objectRect = GetBoxColliderObjectRect( list[i].gameObject );
			
			if( objectRect.height > 0 &&
			    objectRect.width  > 0 )
			{
				list[i].transform.position  = new Vector3( list[i].transform.position.x , tempY - objectRect.height * 0.5f , list[i].transform.position.z );
				tempY -= objectRect.height;
				continue;
			}
		}
	}

	//---------------------------親からドラッグカメラ参照して全てにセット---------------
	public static void SetDragCamera( GameObject parent , GameObject camera )
	{
		// Walks upward from camera. At each level, only the direct children are checked for a
		// UIDraggableCamera, not the level's own object; the first one found ends the search.
		// Otherwise the search moves to the parent until the root has been passed. If nothing is
		// found, no descendant of parent is changed.
		UIDraggableCamera draggableCamera = null;
		
		//dragカメラ取得
		while ( camera != null )
		{
			//深さ低く
			for ( int i = 0; i < camera.transform.childCount; i++ )
			{
				//低く
				Transform child = camera.transform.GetChild( i );
				if ( child == null ) continue;
				
				//コンポネント取得
				draggableCamera = child.GetComponent<UIDraggableCamera>();
				
				//存在したか
				if ( draggableCamera != null ) break;
			}
			
			//break
			if( draggableCamera != null ) break;
			// At the root, transform.parent is null, which ends the loop.
			camera = ( camera.transform.parent == null ) ? null : camera.transform.parent.gameObject;
		}
		
		//対象がなかったら
		if( draggableCamera == null ) return;
		
		//下層探す
		SetDragCameraRoop( parent , draggableCamera );
	}
	
	//	下層探す
	public static void SetDragCameraRoop( GameObject gameObject , UIDraggableCamera draggableCamera )
	{
		//faild
		if( gameObject == null ) return;
		
		//再帰する
		for( int i = 0 ; i < gameObject.transform.childCount ; i ++ )
		{
			//対象がなかったら
			Transform t = gameObject.transform.GetChild( i );
			if( t == null ) continue;
			
			//再帰して上位から格納
			SetDragCameraRoop( t.gameObject , draggableCamera );

			//コンポネント取得
			BoxCollider boxCollider = t.GetComponent<BoxCollider>();
			// Post-order through the subtree; the gameObject passed in is not processed itself.
			UIDragCamera dragCamera    = t.GetComponent<UIDragCamera>();
			
			//コライダーがあってドラッグカメラがなかったら
			if( boxCollider != null &&
			    dragCamera == null )
			{
				// Any descendant with a BoxCollider but no UIDragCamera gets one added, so
				// afterwards each such collider object carries a UIDragCamera pointing to
				// draggableCamera. Existing UIDragCamera components on objects without a collider
				// are updated too.
				t.gameObject.AddComponent<UIDragCamera>();
				dragCamera = t.GetComponent<UIDragCamera>();
			}
			
			//存在したか
			if( dragCamera != null ) dragCamera.draggableCamera = draggableCamera;
		}
	}









	//-----------------------
	//	縦ソート
	public static void SetVerticalSort( GameObject parent )
	{
		//失敗
		if( parent == null ) return;

		//backgroundない
		Transform background = parent.transform.FindChild( "Background" );
		// Requires a child named "Background"; without one, nothing moves. The pivot passed on is
		// the background's top edge.
		if( background == null ) return;

		//縦ソート
		SetVerticalSort( parent , new Vector3( background.position.x , background.position.y + background.lossyScale.y * 0.5f , background.position.z ) );
	}

	//二回目
	public static void SetVerticalSortDouble( GameObject parent )
	{
		//失敗
		if( parent == null ) return;
		
		//backgroundない
		Transform background = parent.transform.FindChild( "Background" );
		// Runs the sort, recentres the background to local y 0, and sorts again. The second pass
		// starts from the top of the recentred background, whose height is already the sum of the
		// children's heights from the first pass. The stack therefore ends up centred on the
		// parent's local origin along y.
		if( background == null ) return;
		
		//縦ソート
		SetVerticalSort( parent );
		
		//background center
		background.localPosition = new Vector3( background.localPosition.x , 0 , background.localPosition.z );
		
		//再び
		SetVerticalSort( parent );
	}

	//	縦ソート
	public static void SetVerticalSort( GameObject parent , Vector3 pivot )
	{
		//失敗
		if( parent     == null ) return;

		//データ
		Transform background = parent.transform.FindChild( "Background" );

		//子供取得
		List<Transform> children = new List<Transform>();
		// Only direct children are collected, excluding Background; their descendants move with
		// them.
		for( int i = 0 ; i < parent.transform.childCount ; i ++ )
		{
			Transform child = parent.transform.GetChild( i );
			if( child == null )       continue;
			if( child == background ) continue;

			//格納
			children.Add( child );
		}

		//処理せず
		if( children == null || children.Count <= 0 ) return;

		//ソート実施
		List<Vector2> ySizeList = new List<Vector2>();
		// Each child's height is the union rect of itself and its descendants from GetObjectRect.
		// A child with no sized source gets height 0 and is placed at the cursor without taking up
		// space. children holds no nulls after the filter above, so ySizeList has one entry per
		// child, in the same order.
		Rect objectSize         = new Rect( 0 , 0 , 0 , 0 );
		for( int i = 0 ; i < children.Count ; i ++ )
		{
			//判定
			if( children[i] == null ) continue;
			
			//y軸大きさ判定
			objectSize = GetObjectRect( children[i].gameObject );
			
			//代入
			ySizeList.Add( new Vector2( objectSize.width , objectSize.height ) );
			objectSize = new Rect( 0 , 0 , 0 , 0 );
		}

		//バブルソート
		for( int i = 0 ; i < children.Count ; i ++ )
		{
			// Bubble sort by world y, highest first. The ySizeList entries are swapped alongside,
			// so index i still refers to the same child. Children are then laid out in their
			// current top-to-bottom order.
			for( int j = 0 ; j < children.Count - 1 ; j ++ )
			{
				//位置交換
				if( children[j].transform.position.y < children[ j + 1 ].transform.position.y )
				{
					//代入
					Vector2 temp = ySizeList[j];
					ySizeList[j] = ySizeList[j+1];
					ySizeList[j+1] = temp;
					
					Transform t = children[j];
					children[j] = children[ j + 1 ];
					children[ j + 1 ] = t;
				}
			}
		}

		//初期化
		bool first       = true;
		// roopHeight is the running cursor; interger counts the renamed partition objects.
		float roopHeight = 0.0f;
		int  interger    = 0;

		//起点
		float max        = background.position.y + background.lossyScale.y * 0.5f;
		
		//背景一時無視
		Transform oldParent = background.parent;
		// With no parent, the background's localScale is its world scale, so the world-unit
		// heights from GetObjectRect can be added to it directly. Reattaching at the end keeps its
		// world pose and converts the scale back to local.
		background.parent   = null;
		
		//高さ初期化
		background.localScale = new Vector3( background.localScale.x , 0 , background.localScale.z );

		for( int i = 0 ; i < children.Count ; i ++ )
		{
			//判定
			if( children[i] == null ) continue;

			//初回限定
			if( first == true )
			{
				first = false;
				roopHeight = max ;
			}

			//yオフセット修正
			background.localScale = new Vector3( background.localScale.x , background.localScale.y + ySizeList[i].y , background.localScale.z );
			
			//中位にもっていく
			roopHeight -= ySizeList[i].y * 0.5f;

			//指定オブジェクト中位に設定
			children[i].position = new Vector3( children[i].position.x , roopHeight , children[i].position.z );
			
			//final
			roopHeight -= ySizeList[i].y * 0.5f;

			if( HasString( children[i].name , "Partition" ) || HasString( children[i].name , "partition" ) )
			{
				// Children whose names contain "Partition" or "partition" are renamed Partition_1,
				// Partition_2 and so on, in top-to-bottom order; the counter advances only for
				// those children.
				children[i].name = "Partition_" + ( ++ interger );
			}
		}

		//過度調整
		background.position = new Vector3( background.position.x , max - background.lossyScale.y * 0.5f , background.position.z );

		//背景戻す
		background.parent = oldParent;
	}

	//===================================
	//二回型ソート
	public static void SetHorizontalSortDouble( GameObject parent )
	{
		//失敗
		if( parent == null ) return;
		
		//backgroundない
		Transform background = parent.transform.FindChild( "Background" );
		// Horizontal counterpart of SetVerticalSortDouble: the background is recentred to local x
		// 0 between the two passes.
		if( background == null ) return;
		
		//横ソート
		SetHorizontalSort( parent );
		
		//background center
		background.localPosition = new Vector3( 0 , background.localPosition.y , background.localPosition.z );
		
		//再び
		SetHorizontalSort( parent );
	}

	//	横ソート
	public static void SetHorizontalSort( GameObject parent )
	{
		//失敗
		if( parent == null ) return;
		
		//backgroundない
		Transform background = parent.transform.FindChild( "Background" );
		// Here the pivot is the background's right edge.
		if( background == null ) return;
		
		//横ソート
		SetHorizontalSort( parent , new Vector3( background.position.x + background.lossyScale.x * 0.5f , background.position.y , background.position.z ) );
	}
	
	//	横ソート
	public static void SetHorizontalSort( GameObject parent , Vector3 pivot )
	{
		//失敗
		if( parent     == null ) return;
		
		//データ
		Transform background = parent.transform.FindChild( "Background" );
		
		//子供取得
		List<Transform> children = new List<Transform>();
		// Only direct children are collected, excluding Background.
		for( int i = 0 ; i < parent.transform.childCount ; i ++ )
		{
			Transform child = parent.transform.GetChild( i );
			if( child == null )       continue;
			if( child == background ) continue;
			
			//格納
			children.Add( child );
		}
		
		//処理せず
		if( children == null || children.Count <= 0 ) return;
		
		//ソート実施
		List<Vector2> xSizeList = new List<Vector2>();
		// Each child's width and height come from GetObjectRect. The width drives placement, and
		// the tallest height sets the background's height.
		Rect objectSize         = new Rect( 0 , 0 , 0 , 0 );
		for( int i = 0 ; i < children.Count ; i ++ )
		{
			//判定
			if( children[i] == null ) continue;
			
			//x軸大きさ判定
			objectSize = GetObjectRect( children[i].gameObject );
			
			//代入
			xSizeList.Add( new Vector2( objectSize.width , objectSize.height ) );
			objectSize = new Rect( 0 , 0 , 0 , 0 );
		}
		
		//バブルソート
		for( int i = 0 ; i < children.Count ; i ++ )
		{
			// Sorted by world x, rightmost first; layout proceeds from the background's right edge
			// leftward.
			for( int j = 0 ; j < children.Count - 1 ; j ++ )
			{
				//顕彰
				if( children[j] == null ) continue;
				if( children[ j + 1 ] == null ) continue;

				//位置交換
				if( children[j].transform.position.x < children[ j + 1 ].transform.position.x )
				{
					//代入
					Vector2 temp = xSizeList[j];
					xSizeList[j] = xSizeList[j+1];
					xSizeList[j+1] = temp;
					
					Transform t = children[j];
					children[j] = children[ j + 1 ];
					children[ j + 1 ] = t;
				}
			}
		}

		//初期化
		bool first       = true;
		// roopWidth is the cursor moving left; maxHeight is the tallest child so far.
		float roopWidth  = 0.0f;
		float maxHeight  = 0.0f;
		int  interger    = 0;
		
		//起点
		float max        = background.position.x + background.lossyScale.x * 0.5f;
		
		//背景一時無視
		Transform oldParent = background.parent;
		// Detached for the same reason as in the vertical sort: world-unit sizes can be added to
		// localScale directly.
		background.parent   = null;

		//大きさ初期化
		background.localScale = new Vector3( 0 , 0 , background.localScale.z );

		// With the right edge at 6 and widths 2 and 4, the children are centred at 5 and 2, the
		// background becomes 6 wide with its centre placed at 3, spanning 0 to 6. Its height
		// equals the tallest child's height.
		for( int i = 0 ; i < children.Count ; i ++ )
		{
			//判定
			if( children[i] == null ) continue;

			//初回限定
			if( first == true )
			{
				first = false;
				roopWidth = max ;
			}

			//到達
			if( maxHeight < xSizeList[i].y ) maxHeight = xSizeList[i].y;
			
			//大きさ調整
			background.localScale = new Vector3( background.localScale.x + xSizeList[i].x , maxHeight , background.localScale.z );

			//中位にもっていく
			roopWidth -= xSizeList[i].x * 0.5f;

			//指定オブジェクト中位に設定
			children[i].position = new Vector3( roopWidth , children[i].position.y , children[i].position.z );

			//final
			roopWidth -= xSizeList[i].x * 0.5f;

			//区切り線だったら
			if( HasString( children[i].name , "Partition" ) || HasString( children[i].name , "partition" ) )
			{
				// Partition renaming runs from right to left.
				children[i].name = "Partition_" + ( ++ interger );
			}
		}
		
		//過度調整
		background.position = new Vector3( max - background.lossyScale.x * 0.5f , background.position.y , background.position.z );

		//背景戻す
		background.parent = oldParent;
	}









	//---------新しいマテリアル---------
	public static Material CreateTextureMaterial()
	{
		// Shader.Find looks the shader up by name at runtime; in a built player, it only finds
		// shaders included in the build.
		return new Material( Shader.Find( "Custom/UnlitAlpha" ) );
	}
	
	//	オブジェクト作成（新規
	public static GameObject CreateTextureMaterial( string name )
	{
		//生成
		return CreateTextureMaterial( name , null );
	}
	
	//	オブジェクト作成（新規
	public static GameObject CreateTextureMaterial( string name , GameObject parent )
	{
		//生成
		GameObject gameObject = new GameObject( name );
		
		//レンダラーコンポネント作成
		gameObject.AddComponent<MeshRenderer>();
		// No MeshFilter is added, so the renderer has no mesh to draw until one is attached.
		// GetComponent<Renderer> returns the MeshRenderer added just above. The 0.0001 scale set
		// below is a world scale at creation; attaching to parent afterwards keeps that world
		// scale, so the local scale becomes 0.0001 divided by the parent's scale.
		gameObject.GetComponent<Renderer>().material = new Material( Shader.Find( "Custom/UnlitAlpha" ) );
		
		//オフセット
		gameObject.GetComponent<Renderer>().material.mainTexture = null;
		
		//大きさ
		gameObject.transform.localScale = Vector3.one * 0.0001f;
		
		//親指定が適切なら
		if ( parent != null ) gameObject.transform.parent = parent.transform;
		
		//生成したので戻す
		return gameObject;
	}


	public static Material GetUnlitAlpha()
	{
		// Uses the same shader as CreateTextureMaterial, with mainTexture explicitly cleared. Each
		// call returns a new Material.
		Material material     = new Material( Shader.Find( "Custom/UnlitAlpha" ) );
		material.mainTexture  = null;

		return material;
	}








	//	テキストファイルを文字列として読み込む
	public static string GetTextFileToString( string pass )
	{
		//文字列
		string textData = string.Empty;

		//読み込み
		var fi = new System.IO.FileInfo( Application.dataPath + "/" + pass );
		// The path is relative to Application.dataPath, and OpenRead throws if the file is
		// missing. The reader decodes as UTF-8 by default and detects a byte order mark.
		var sr = new System.IO.StreamReader( fi.OpenRead() );
		// ReadToEnd consumes everything, so the loop body runs at most once; an empty file returns
		// "".
		while ( sr.Peek() != -1 )
		{
			textData += sr.ReadToEnd();
		}
		
		//終了
		sr.Close();

		//戻す
		return textData;
	}

	//	文字列から数字をはじく
	public static int IntegerExtract( string text )
	{
		string outputData = string.Empty;
		
		foreach( char c in text )
		{
			// char.CompareTo compares code units, so only ASCII '0' to '9' pass; full-width digits
			// and signs are dropped. Digits from separate runs are joined: "a1b23" gives 123 and
			// "-5" gives 5.
			if( 0 <= c.CompareTo( '0' ) && c.CompareTo( '9' ) <= 0 )
			{
				outputData += c;
			}
		}

		// No digits gives 0. More digits than an int holds, as in "99999999999", makes int.Parse
		// throw OverflowException. text must not be null.
		return outputData.Length == 0 ? 0 : int.Parse( outputData );
	}

	//	文字列をユニオンして戻す
	public static string StringUnion( params string[] text )
	{
		//エラー
		if( text == null ) return null;

		//ビルダー
		StringBuilder b = new StringBuilder();
		// Null or empty pieces are skipped, so ("<", null, ">") gives "<>"; a null array returns
		// null.
		for( int i = 0 ; i < text.Length ; i ++ )
		{
			if( string.IsNullOrEmpty( text[i] ) == false )
			{
				b.Append( text[i] );
			}
		}

		//unionして戻す	
		return b.ToString();
	}







	/// <summary>--------------配列（色々既に存在）を伸ばす--------------
	/// Extends the array.
	/// </summary>
	/// <returns>The array.</returns>
	/// <param name="length">Length.</param>
	/// <param name="objects">Objects.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T[] ExtendCollection<T>( int length  , T[] objects )
	{
		//判定
		if ( objects == null ) return null;
		// A length of 0 or less gives null. When the length differs, Array.Resize allocates a new
		// array of exactly that length, copying the elements and either truncating or padding with
		// default(T). The caller's own array is left as it was.
		if ( length  <= 0 )    return null;
		
		System.Array.Resize<T>( ref objects , length );
		
		return objects;
	}

	/// <summary>----------------------配列（色々既に存在）を挿入する----------------------
	/// Inserts the array.
	/// </summary>
	/// <returns>The array.</returns>
	/// <param name="index">Index.</param>
	/// <param name="data">Data.</param>
	/// <param name="objects">Objects.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T[] InsertCollection<T>( int index , T data , T[] objects )
	{
		//判定
		if( objects     == null ) return null;
		// A negative index gives null.
		if( index       < 0 )     return null;
		
		//配列物作成
		objects = ExtendCollection( objects.Length + 1 , objects );
		// The loop walks down from the new last slot, shifting each element one place right until
		// it reaches index, where data is stored. {a, b, c} with index 1 grows to {a, b, c,
		// default}, becomes {a, b, b, c}, and ends as {a, x, b, c}. An index equal to the original
		// length stores data in the last slot at once: {a, b, c, x}.
		if( objects.Length == 0 ) return null;
		
		//データ格納
		for( int i = objects.Length - 1 ; i >= 0 ; i -- )
		{
			//対象だったら
			if( i == index )
			{
				//格納して終了
				objects[i] = data;
				break;
			}
			
			//数オーバー判定
			if( i - 1 < 0 )
			{
				//終了
				break;
			}
			
			//拡張と同時に後方から格納
			objects[i] = objects[ i - 1 ];
		}
		
		return objects;
	}
	
	//--------------------------common clean list--------------------------
	/// <summary>--------------------------common clean list--------------------------
	/// Lists the crean.
	/// </summary>
	/// <returns>The crean.</returns>
	/// <param name="list">List.</param>
	public static List<GameObject> ListCrean( List<GameObject> list )
	{
		//存在する
		if ( list != null )
		{
			// Each non-null element is passed to the engine's Destroy, which removes it at the end
			// of the frame; a null list is accepted.
			for( int i = 0 ; i < list.Count ; i ++ )
			{
				if( list[i] != null )
				{
					UnityEngine.Object.Destroy( list[i] );
				}
			}
		}
		
		//対象が無くなったのでnewしてリスト
		list = new List<GameObject>();
		// A new empty list is returned. The list passed in still holds its references, so callers
		// should use the returned value.
		return list;
	}
}

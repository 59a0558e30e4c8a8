/*
 * Runs scripted tutorials for stage 1 and stage 2, only in normal world mode. Start picks a
 * per-frame handler through updateFunc and registers callbacks with the bubble and stage managers,
 * which call them at tutorial init, after a collect finishes, and on clear. For stage 1, the count
 * of finished collects moves the tutorial from its first message to its second. Sprite depth 21
 * lifts the bubbles being taught, and depth 4 puts them back. On clear, a JSON request reports
 * progress when the saved star list is short.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

public class Tutorial : MonoBehaviour
{
	public class Localization
	{
		public enum Country
		{
			Japan,
		}

		string[] text;
		public Localization( Country country )
		{
			switch( country )
			{
			case Country.Japan:
				Japan();
				break;
			}
		}

		public string[] Text
		{
			get{ return text; }
		}

		void Japan()
		{
			text = new string[]
			{
				string.Empty,
				string.Empty,
			};
		}
	}

	public StageModeManager	stageModeManager	= null;
	public BubbleManager bubbleManager			= null;
	public MessageWindow messageWindow			= null;
	public GameObject fillter = null;

	Vector3 vecTemp;
	/// <summary>
	/// Number of finished collects in stage 1, raised only by ComboFinishStage001.
	/// </summary>
	int count = 0;
	JsonOperation operation;

	/// <summary>
	/// Starts as a no-op so Update has something to call; a stage init replaces it with that
	/// stage's handler.
	/// </summary>
	System.Action updateFunc = null;

	void Start()
	{
		updateFunc = UpdateDummy;

		messageWindow.openFlag = false;

		// Both inits run, but each returns unless its stage number matches, so at most one of them
		// sets updateFunc and registers callbacks.
		InitStage001();
		InitStage002();
	}

	void Update()
	{
		updateFunc();
	}

	void UpdateDummy(){}

	void InitStage001()
	{
		if( StageData.stageNumber != 1 ){ return; }
		if( WorldManager.worldMode != WorldManager.Mode.Normal ){ return; }

		updateFunc = UpdateStage001;

		messageWindow.openFlag = true;
		messageWindow.text = !MainManager.instance.GetLanguageIsJapanese( false ) ? "Let's connect 3 or more bubbles." : "バブルを3つ以上つなげましょう";

		// Callbacks are named by string, so these names must match the method names below.
		bubbleManager.initTutorialCallMethodList.Add( new CallMethod( gameObject, "InitTutorial001", string.Empty ) );
		bubbleManager.collectFinishCallMethodList.Add( new CallMethod( gameObject, "ComboFinishStage001", string.Empty ) );
		stageModeManager.clearCallMethodList.Add( new CallMethod( gameObject, "FinishStage001", string.Empty ) );
	}

	void InitTutorial001()
	{
		if( messageWindow.openFlag )
		{
			// Once the first collect has finished, this step stops highlighting so the next step's
			// highlighting stays.
			if( 1 == count )
			{
				return;
			}

			for( int i = 0; i < bubbleManager.rayBubbleTotal; ++i )
			{
				bubbleManager.rayBubbles[ i ].sprite.depth = 21;
			}

			bubbleManager.nextBubble.sprite.depth = 21;

			for( int y = 0; y < bubbleManager.bubbleTotalY; ++y )
			{
				for( int x = 0; x < bubbleManager.bubbleTotalX; ++x )
				{
					// Only grid bubbles whose colour matches the next bubble are lifted. For
					// example, with a red next bubble, every red bubble goes to 21 and the others
					// go to 4.
					if( bubbleManager.nextBubble.bubbleColor == bubbleManager.bubbles[ y, x ].bubbleColor )
					{
						bubbleManager.bubbles[ y, x ].sprite.depth 			= 21;
						bubbleManager.bubbles[ y, x ].diamondSprite.depth	= 21;
					}
					else
					{
						bubbleManager.bubbles[ y, x ].sprite.depth 			= 4;
						bubbleManager.bubbles[ y, x ].diamondSprite.depth	= 4;
					}
				}
			}
		}
	}

	void UpdateStage001()
	{
		if( stageModeManager.resultFlag ){ return; }

		// Moves to the second step after the first finished collect: it shows the new message
		// once, then switches the handler.
		if( 1 <= count )
		{
			InitUpdateStage001_02();

			updateFunc = UpdateStage001_02;
			return;
		}
	}

	void InitUpdateStage001_02()
	{
		if( stageModeManager.resultFlag ){ return; }

		// In the second step, only bubbles with diamondFlag set are lifted, which marks them as
		// the target.
		for( int y = 0; y < bubbleManager.bubbleTotalY; ++y )
		{
			for( int x = 0; x < bubbleManager.bubbleTotalX; ++x )
			{
				if( bubbleManager.bubbles[ y, x ].diamondFlag )
				{
					bubbleManager.bubbles[ y, x ].sprite.depth 			= 21;
					bubbleManager.bubbles[ y, x ].diamondSprite.depth	= 21;
				}
				else
				{
					bubbleManager.bubbles[ y, x ].sprite.depth 			= 4;
					bubbleManager.bubbles[ y, x ].diamondSprite.depth	= 4;
				}
			}
		}

		messageWindow.text = !MainManager.instance.GetLanguageIsJapanese( false ) ? "Let's drop the Mage manual." : "魔導書を落としましょう";
	}

	void UpdateStage001_02()
	{
		// A click while the window is open closes it and puts every ray, next and grid sprite back
		// to depth 4.
		if( messageWindow.openFlag && Input.GetMouseButtonDown( 0 ) )
		{
			messageWindow.openFlag = false;

			for( int i = 0; i < bubbleManager.rayBubbleTotal; ++i )
			{
				bubbleManager.rayBubbles[ i ].sprite.depth = 4;
			}

			bubbleManager.nextBubble.sprite.depth = 4;

			for( int y = 0; y < bubbleManager.bubbleTotalY; ++y )
			{
				for( int x = 0; x < bubbleManager.bubbleTotalX; ++x )
				{
					bubbleManager.bubbles[ y, x ].sprite.depth = 4;
					bubbleManager.bubbles[ y, x ].diamondSprite.depth = 4;
				}
			}
		
			NGUITools.Broadcast( "Refresh" );
		}
	}

	void JudgeTimingStage001()
	{
	}

	void ComboFinishStage001()
	{
		++count;

		// Refresh is broadcast only on the first collect; later collects only raise count.
		if( 1 == count )
		{
			NGUITools.Broadcast( "Refresh" );
		}
	}

	void FinishStage001()
	{
		// Reports only while the saved star list has at most one entry.
		if( SaveData.instance.data.stageStars.Count <= 1 )
		{
			operation = JsonManager.Create( "https://api.gameserver.example/bubble4web/rest/history/insertUserAction", new string[] { "device_id", Global.deviceId, "action_category", "1" } );
			operation.Start();
		}
	}

	void InitStage002()
	{
		if( StageData.stageNumber != 2 ){ return; }
		if( WorldManager.worldMode != WorldManager.Mode.Normal ){ return; }

		updateFunc = UpdateStage002;

		messageWindow.openFlag = true;
		messageWindow.text = !MainManager.instance.GetLanguageIsJapanese( false ) ? "Let's replace the bubble." : "バブルを交換しましょう";

		bubbleManager.initTutorialCallMethodList.Add( new CallMethod( gameObject, "InitTutorial002", string.Empty ) );
		// The same method runs at init and after each collect, so the first callback after
		// swapFlag becomes true closes the window.
		bubbleManager.collectFinishCallMethodList.Add( new CallMethod( gameObject, "InitTutorial002", string.Empty ) );
		stageModeManager.clearCallMethodList.Add( new CallMethod( gameObject, "FinishStage002", string.Empty ) );
	}

	void InitTutorial002()
	{
		if( messageWindow.openFlag )
		{
			// Until a swap happens, both upcoming bubbles stay lifted; after the swap they drop
			// back and the window closes.
			if( bubbleManager.swapFlag == false )
			{
				bubbleManager.nextBubble.sprite.depth = 21;
				bubbleManager.nextNextBubble.sprite.depth = 21;
			}
			else
			{
				bubbleManager.nextBubble.sprite.depth = 4;
				bubbleManager.nextNextBubble.sprite.depth = 4;
				messageWindow.openFlag = false;
				NGUITools.Broadcast( "Refresh" );
			}
		}
	}

	void UpdateStage002()
	{
		if( messageWindow.openFlag && Input.GetMouseButtonDown( 0 ) )
		{
		}
	}

	void FinishStage002()
	{
		// Same report as stage 1, with a threshold of two entries and category 2.
		if( SaveData.instance.data.stageStars.Count <= 2 )
		{
			operation = JsonManager.Create( "https://api.gameserver.example/bubble4web/rest/history/insertUserAction", new string[] { "device_id", Global.deviceId, "action_category", "2" } );
			operation.Start();
		}
	}
}

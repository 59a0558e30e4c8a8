/*
 * Drives one grid cell's block: the sprite's offset from the cell, swap and fall animation,
 * release effects that spread across the grid, the look for its type and color, and a plate layer
 * under it. Each frame, Update runs the branch for the current status: Swap moves the sprite
 * toward the partner cell and ends in SwapFinish, and Fall speeds the sprite down until its offset
 * reaches zero. Blocks report progress to BlockManager through counters (swapTotal, fallTotal,
 * releaseTotal, releaseFinish) and flags (judgeFlag, releaseFlag). Per-type behavior is read from
 * blockManager.blockAttributeList[type], so blockManager and a valid type must be set before Start
 * and Update run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Block : MonoBehaviour {
  /// <summary>
  /// Wait is idle; Swap and Fall choose the branch that UpdateMove runs each frame.
  /// </summary>
  public enum Status {
    Wait,
    Swap,
    Fall
  }

  [System.Serializable]
  public class Attribute {
    public Material explosionMaterial;
    public bool clearBlockFlag;
    public bool emptyFlag;
    public bool sideReleaseFlag;
    public bool lineXReleaseFlag;
    public bool lineYReleaseFlag;
    public bool sameColorReleaseFlag;
    public bool nineReleaseFlag;
    public bool specialCreateCross;
    /// <summary>
    /// Used by TypeRandom: a value N gives this type a 1-in-N roll, and 0 leaves the type out.
    /// </summary>
    public int autoCreateProbability;
    public string onSpriteName;
    public bool throughFlag;
    public bool autoRelease;
    /// <summary>
    /// Indexed by blockColor in ChangeBlockColor; an empty list makes the sprite fully transparent.
    /// </summary>
    public List<string> spriteNames = new List<string>();
    public bool swapPossible = true;
    public bool releasePossible = true;
    public bool sameCheckFlag = true;
    public int specialCreateSameX = 100;
    public int specialCreateSameY = 100;
    /// <summary>
    /// A value of -1 makes ReleaseTweenEnd take one life off the plate.
    /// </summary>
    public int releaseChangeType = -1;
    public bool fallFlag = true;
    public List<int> swapPossibleTypeList = new List<int>();
    public List<int> swapReleaseTypeCrossReleaseList = new List<int>();
    public List<int> swapReleaseTypeNineCrossReleaseList = new List<int>();
    public List<int> swapReleaseTypeSameColorList = new List<int>();
    public List<int> swapReleaseTypeSameColorLineReleaseList = new List<int>();
    public List<int> swapReleaseTypeDoubleSameColorReleaseList = new List<int>();
    public List<int> swapReleaseTypeAllReleaseList = new List<int>();
    public List<Material> particleMaterialList = new List<Material>();
    public List<Material> bonusParticleMaterialList = new List<Material>();
    public List<CallMethod> releaseTweenStartMethodList = new List<CallMethod>();
    public List<CallMethod> releaseFinishMethodList = new List<CallMethod>();
  }

  public BlockManager blockManager;
  [HideInInspector]
  public int indexX;
  [HideInInspector]
  public int indexY;

  /// <summary>
  /// Scratch vector for the blockPos setter; it is static, so all blocks share it.
  /// </summary>
  static Vector3 pos;
  private Vector3 blockPosValue = Vector3.zero;
  /// <summary>
  /// Offset of the sprite from this block's own transform, zero when the sprite rests in its cell;
  /// the setter moves the sprite and puts hideSprite at the same offset with z lowered by 2.
  /// </summary>
  public Vector3 blockPos {
    get {
      return blockPosValue;
    }
    set {
      blockPosValue = value;
      sprite.transform.localPosition = blockPosValue;
      pos = hideSprite.transform.localPosition;
      pos = blockPos;
      pos.z -= 2;
      hideSprite.transform.localPosition = pos;
    }
  }

  public float blockPosX {
    get {
      return blockPosValue.x;
    }
    // Writes into the backing field, then assigns the whole vector so the blockPos setter also
    // moves both sprites; the Y and Z setters work the same way.
    set {
      blockPosValue.x = value;
      blockPos = blockPosValue;
    }
  }

  public float blockPosY {
    get {
      return blockPosValue.y;
    }
    set {
      blockPosValue.y = value;
      blockPos = blockPosValue;
    }
  }

  public float blockPosZ {
    get {
      return blockPosValue.z;
    }
    set {
      blockPosValue.z = value;
      blockPos = blockPosValue;
    }
  }

  [HideInInspector]
  public Status status;
  [HideInInspector]
  public bool swapSuccess;
  [HideInInspector]
  public float swapTimer;
  [HideInInspector]
  public Block swapBlock;
  /// <summary>
  /// iTween argument table built once in InitMove; only the easetype entry is replaced for each
  /// swap.
  /// </summary>
  private Hashtable tweenSwapTable = new Hashtable();
  /// <summary>
  /// Current fall speed; each frame it grows by gravity and then moves the offset, and it is reset
  /// to zero on landing.
  /// </summary>
  private float posMoveY;
  [HideInInspector]
  public bool releaseFlag;
  public TimeGauge timeGauge;
  [HideInInspector]
  public bool xReleaseFlag;
  private Hashtable tweenScaletable = new Hashtable();
  private Hashtable tweenRotatetable = new Hashtable();
  /// <summary>
  /// Static, so one setting silences the landing sound for every block.
  /// </summary>
  public static bool muteFlag;
  [HideInInspector]
  public int type;
  public tk2dSprite sprite;
  [HideInInspector]
  public int blockColor;
  [HideInInspector]
  public int changeType;
  public GameObject background;
  public tk2dSprite hideSprite;
  public ParticleSystem particle;
  public ParticleSystem bonusParticle;

  /// <summary>
  /// Layers left on the plate under this block, kept at 0 or above; UpdatePlateColor sets a color
  /// for each value from 0 to 5.
  /// </summary>
  public int plateLife {
    get;
    private set;
  }

  public tk2dSprite plateSprite;
  public ParticleSystem plateExplosion;

  /// <summary>
  /// The two init steps build the tween tables that later swaps and releases reuse; InitPlate hides
  /// the plate if it has no life.
  /// </summary>
  void Start() {
    InitMove();
    InitRelease();
    InitPlate();
  }

  void Update() {
    UpdateMove();
    UpdateParticle();
  }

  void InitMove() {
    tweenSwapTable.Add("x", 0);
    tweenSwapTable.Add("y", 0);
    tweenSwapTable.Add("time", blockManager.swapTime);
    tweenSwapTable.Add("islocal", true);
    tweenSwapTable.Add("easetype", iTween.EaseType.easeInOutCubic);
    tweenSwapTable.Add("oncomplete", "SwapFinish");
    tweenSwapTable.Add("oncompletetarget", gameObject);
  }

  void UpdateMove() {
    switch(status) {
      case Status.Swap:
        swapTimer += Time.smoothDeltaTime;
        // On a successful swap, iTween moves the sprite, so the offset only copies the sprite's
        // position to keep hideSprite following it.
        if(swapSuccess) {
          blockPos = sprite.transform.localPosition;
        } else {
          // A failed swap goes out to the partner and back: with swapTime 0.2, sin is 1 at 0.2 s
          // (sprite at the partner's cell) and back to 0 at 0.4 s, when SwapFinish runs.
          float sin = Mathf.Sin(swapTimer * Mathf.PI / (blockManager.swapTime * 2));
          blockPosX = (swapBlock.transform.localPosition.x - transform.localPosition.x)*sin;
          blockPosY = (swapBlock.transform.localPosition.y - transform.localPosition.y)*sin;
          if(swapTimer >= blockManager.swapTime * 2) {
            SwapFinish();
          }
        }
      break;
      case Status.Fall:
        // Speed is updated first and the position then moves with the new speed; the block lands
        // only once its offset drops to zero or below.
        posMoveY += blockManager.gravity * Time.smoothDeltaTime;
        blockPosY += posMoveY * Time.smoothDeltaTime;
        // A block may not pass the block below it; if that block's offset is still higher, this
        // one is held at the same offset. The bottom row has nothing below and skips the check.
        if(indexY < blockManager.blockTotalY-1) {
          if(blockManager.blocks[indexY+1, indexX].blockPos.y > blockPos.y) {
            blockPosY = blockManager.blocks[indexY+1, indexX].blockPos.y;
          }
        }
        // Clears any scale or rotation that a release tween left on the sprite.
        sprite.transform.localScale = Vector3.one;
        sprite.transform.localEulerAngles = Vector3.zero;
        sprite.transform.localPosition = blockPos;
        // Landing takes this block out of fallTotal and sets judgeFlag so the manager checks the
        // grid again.
        if(blockPos.y <= 0) {
          posMoveY = 0;
          blockPosY = 0;
          blockManager.fallTotal--;
          blockManager.judgeFlag = true;
          status = Status.Wait;
          if(!muteFlag && !blockManager.fallFinishSound.isPlaying) {
            blockManager.fallFinishSound.Play();
          }

          // A landed clear block starts its clear tween only if every cell below it in the column
          // has throughFlag; on the bottom row the loop is empty, so it clears at once.
          if(blockManager.blockAttributeList[type].clearBlockFlag == true) {
            for(int i = indexY+1; i < blockManager.blockTotalY; i++) {
              if(blockManager.blockAttributeList[blockManager.blocks[i, indexX].type].throughFlag) {
                continue;
              }
              //下にブロックがあるので抜ける
              return;
            }
            ClearBlockTweenStart();
          }
        }
      break;
    }
  }

  /// <summary>
  /// Uses the default swap ease, easeInOutCubic.
  /// </summary>
  public void SwapStart(Block swapBlock, bool swapSuccess) {
    SwapStart(swapBlock, swapSuccess, iTween.EaseType.easeInOutCubic);
  }

  public void SwapStart(Block swapBlock, bool swapSuccess, iTween.EaseType easeType) {
    status = Status.Swap;
    this.swapSuccess = swapSuccess;
    this.swapBlock = swapBlock;
    // The sprite starts at the partner's cell. A successful swap tweens it back to zero (this
    // cell); a failed swap resets it at once and lets UpdateMove move it out and back.
    sprite.transform.localPosition = swapBlock.transform.localPosition - transform.localPosition;

    // Counted back down in SwapFinish, so every started swap must reach SwapFinish.
    blockManager.swapTotal++;

    if(swapSuccess) {
      // Hashtable.Add throws on a key that already exists, so the old entry is removed first; the
      // other Remove and Add pairs below follow the same rule.
      tweenSwapTable.Remove("easetype");
      tweenSwapTable.Add("easetype", easeType);
      iTween.MoveTo(sprite.gameObject, tweenSwapTable);
    } else {
      blockPosX = 0;
      blockPosY = 0;
    }
  }

  /// <summary>
  /// Reached from the move tween's oncomplete after a successful swap, or from UpdateMove after 2 ×
  /// swapTime after a failed one. After resetting the sprite, it checks each combo list of this
  /// type against the partner's type and runs every effect that matches; swapBlock must therefore
  /// be set.
  /// </summary>
  public void SwapFinish() {
    status = Status.Wait;
    swapTimer = 0;
    blockPos = Vector3.zero;
    blockManager.judgeFlag = true;
    blockManager.swapTotal--;

    sprite.transform.localScale = Vector3.one;
    sprite.transform.localEulerAngles = Vector3.zero;
    sprite.transform.localPosition = blockPos;

    // Releasing this block runs SpecialRelease, which also releases every sameCheckFlag block that
    // has the partner's color.
    for(int i = 0; i < blockManager.blockAttributeList[type].swapReleaseTypeSameColorList.Count; i++) {
      if(blockManager.blockAttributeList[type].swapReleaseTypeSameColorList[i] == swapBlock.type) {
        ReleaseTweenStart();
      }
    }
    // This block gets change type 15, and every sameCheckFlag block with the partner's color gets
    // change type 7 or 8, chosen with even odds.
    for(int i = 0; i < blockManager.blockAttributeList[type].swapReleaseTypeSameColorLineReleaseList.Count; i++) {
      if(blockManager.blockAttributeList[type].swapReleaseTypeSameColorLineReleaseList[i] == swapBlock.type) {
        TypeChangeTweenStart(15, false);
        for(int y = 0; y < blockManager.blockTotalY; y++) {
          for(int x = 0; x < blockManager.blockTotalX; x++) {
            if(blockManager.blockAttributeList[blockManager.blocks[y, x].type].sameCheckFlag && blockManager.blocks[y, x].blockColor == swapBlock.blockColor) {
              if(Random.Range(0, 2) == 0) {
                blockManager.blocks[y, x].TypeChangeTweenStart(7, false);
              } else {
                blockManager.blocks[y, x].TypeChangeTweenStart(8, false);
              }
            }
          }
        }
      }
    }
    // The partner gets change type 15, this block gets 2, and every sameCheckFlag block with the
    // partner's color is released.
    for(int i = 0; i < blockManager.blockAttributeList[type].swapReleaseTypeDoubleSameColorReleaseList.Count; i++) {
      if(blockManager.blockAttributeList[type].swapReleaseTypeDoubleSameColorReleaseList[i] == swapBlock.type) {
        swapBlock.TypeChangeTweenStart(15, false);
        TypeChangeTweenStart(2, false);
        for(int y = 0; y < blockManager.blockTotalY; y++) {
          for(int x = 0; x < blockManager.blockTotalX; x++) {
            if(blockManager.blockAttributeList[blockManager.blocks[y, x].type].sameCheckFlag && blockManager.blocks[y, x].blockColor == swapBlock.blockColor) {
              blockManager.blocks[y, x].ReleaseTweenStart();
            }
          }
        }
        Debug.LogError(string.Empty);
      }
    }
    // Acts on the manager's swapBlockPrev and catchBlockPrev, not on this pair.
    for(int i = 0; i < blockManager.blockAttributeList[type].swapReleaseTypeCrossReleaseList.Count; i++) {
      if(blockManager.blockAttributeList[type].swapReleaseTypeCrossReleaseList[i] == swapBlock.type) {
        blockManager.swapBlockPrev.TypeChangeTweenStart(10, false);
        blockManager.catchBlockPrev.TypeChangeTweenStart(15, false);
      }
    }
    // Changes the 3x3 square centered on swapBlockPrev, cut off at the grid edges; at a corner
    // cell such as (0,0), only 4 cells are touched.
    for(int i = 0; i < blockManager.blockAttributeList[type].swapReleaseTypeNineCrossReleaseList.Count; i++) {
      if(blockManager.blockAttributeList[type].swapReleaseTypeNineCrossReleaseList[i] == swapBlock.type) {
        for(int y = 0; y < 3; y++) {
          int tmpY = blockManager.swapBlockPrev.indexY - 1 + y;
          if(tmpY < 0 || tmpY >= blockManager.blockTotalY) {
            continue;
          }
          for(int x = 0; x < 3; x++) {
            int tmpX = blockManager.swapBlockPrev.indexX - 1 + x;
            if(tmpX < 0 || tmpX >= blockManager.blockTotalX) {
              continue;
            }
            blockManager.blocks[tmpY, tmpX].TypeChangeTweenStart(10, false);
          }
        }
      }
    }
    // Changes every cell on the grid; cells that are already releasing return early.
    for(int i = 0; i < blockManager.blockAttributeList[type].swapReleaseTypeAllReleaseList.Count; i++) {
      if(blockManager.blockAttributeList[type].swapReleaseTypeAllReleaseList[i] == swapBlock.type) {
        for(int y = 0; y < blockManager.blockTotalY; y++) {
          for(int x = 0; x < blockManager.blockTotalX; x++) {
            blockManager.blocks[y, x].TypeChangeTweenStart(2, false);
          }
        }
      }
    }
    // A clear block swapped into the bottom row clears right away.
    if(indexY == blockManager.blockTotalY - 1 && blockManager.blockAttributeList[type].clearBlockFlag == true) {
      ClearBlockTweenStart();
    }

    // Empty types are handed back to the manager to be replaced at once.
    if(blockManager.blockAttributeList[type].emptyFlag == true) {
      blockManager.BlockReleaseAndCreate(indexX, indexY);
    }
  }

  /// <summary>
  /// The scale tween's oncomplete calls ReleaseTweenEnd. The z angle set here is replaced on every
  /// release.
  /// </summary>
  void InitRelease() {
    tweenScaletable.Add("x", 0.5f);
    tweenScaletable.Add("y", 0.5f);
    tweenScaletable.Add("islocal", true);
    tweenScaletable.Add("easetype", iTween.EaseType.easeInOutCubic);
    tweenScaletable.Add("oncomplete", "ReleaseTweenEnd");
    tweenScaletable.Add("oncompletetarget", gameObject);
    tweenRotatetable.Add("z", Random.Range(-180, 180));
    tweenRotatetable.Add("easetype", iTween.EaseType.easeInOutCubic);
    tweenRotatetable.Add("islocal", true);
  }

  /// <summary>
  /// The releaseFlag guard makes a second call do nothing. This also ends recursion, because
  /// released blocks release their neighbors and can reach this block again. The sprite shrinks to
  /// half size while it turns to a random angle.
  /// </summary>
  public void ReleaseTweenStart() {
    if(releaseFlag || !blockManager.blockAttributeList[type].releasePossible) {
      return;
    }

    releaseFlag = true;
    blockManager.releaseFlag = true;
    blockManager.releaseTotal++;
    tweenScaletable.Remove("time");
    tweenScaletable.Add("time", blockManager.blockReleaseTime);
    iTween.ScaleTo(sprite.gameObject, tweenScaletable);

    tweenRotatetable.Remove("z");
    tweenRotatetable.Remove("time");
    tweenRotatetable.Add("z", Random.Range(-180, 180));
    tweenRotatetable.Add("time", blockManager.blockReleaseTime);
    iTween.RotateTo(sprite.gameObject, tweenRotatetable);

    // Runs after releaseFlag is set, so a chain that comes back to this block returns at once.
    SpecialRelease();

    // Hooks set for this type run after the chained releases have started.
    for(int i = 0; i < blockManager.blockAttributeList[type].releaseTweenStartMethodList.Count; i++) {
      blockManager.blockAttributeList[type].releaseTweenStartMethodList[i].Send();
    }
  }

  /// <summary>
  /// Each enabled rule adds its own set of cells, so one type can combine several rules.
  /// </summary>
  void SpecialRelease() {
    if(blockManager.blockAttributeList[type].lineXReleaseFlag == true) {
      for(int x = 0; x < blockManager.blockTotalX; x++) {
        blockManager.blocks[indexY, x].ReleaseTweenStart();
      }
    }
    if(blockManager.blockAttributeList[type].lineYReleaseFlag == true) {
      for(int y = 0; y < blockManager.blockTotalY; y++) {
        blockManager.blocks[y, indexX].ReleaseTweenStart();
      }
    }
    if(blockManager.blockAttributeList[type].sameColorReleaseFlag == true) {
      for(int y = 0; y < blockManager.blockTotalY; y++) {
        for(int x = 0; x < blockManager.blockTotalX; x++) {
          if(blockManager.blocks[y, x].blockColor == blockColor && blockManager.blockAttributeList[blockManager.blocks[y, x].type].sameCheckFlag) {
            blockManager.blocks[y, x].ReleaseTweenStart();
          }
        }
      }
    }
    // A block released without a swap uses its own color.
    if(blockManager.blockAttributeList[type].swapReleaseTypeSameColorList.Count > 0) {
      if(swapBlock == null) {
        swapBlock = this;
      }
      for(int y = 0; y < blockManager.blockTotalY; y++) {
        for(int x = 0; x < blockManager.blockTotalX; x++) {
          if(blockManager.blocks[y, x].blockColor == swapBlock.blockColor && blockManager.blockAttributeList[blockManager.blocks[y, x].type].sameCheckFlag) {
            blockManager.blocks[y, x].ReleaseTweenStart();
          }
        }
      }
    }
    // The 3x3 square includes this block, which returns at once because its releaseFlag is already
    // set.
    if(blockManager.blockAttributeList[type].nineReleaseFlag == true) {
      for(int y = indexY - 1; y <= indexY + 1; y++) {
        if(y < 0 || y >= blockManager.blockTotalY) {
          continue;
        }
        for(int x = indexX - 1; x <= indexX + 1; x++) {
          if(x < 0 || x >= blockManager.blockTotalX) {
            continue;
          }
          blockManager.blocks[y, x].ReleaseTweenStart();
        }
      }
    }
  }

  /// <summary>
  /// Reached when the release scale tween completes; releaseFinish counts completed releases,
  /// matching the releaseTotal increments.
  /// </summary>
  void ReleaseTweenEnd() {
    if(changeType == 10) {
      Debug.LogError("ReleaseTweenEnd");
    }
    blockManager.releaseFinish++;
    if(blockManager.blockAttributeList[type].releaseChangeType == -1) {
      AddPlateLife(-1);
    }
  }

  /// <summary>
  /// Grows the sprite to twice the base block's scale over 0.6 s and moves it to (-300, 300, -100)
  /// over 1 s. Only the move tween names an oncomplete, so ClearBlockTweenEnd runs once. Raising
  /// fallTotal makes the flight count as a fall until the end handler lowers it.
  /// </summary>
  public void ClearBlockTweenStart() {
    Hashtable tweenScaletable = new Hashtable();
    tweenScaletable.Add("x", blockManager.blockBase.sprite.transform.localScale.x * 2);
    tweenScaletable.Add("y", blockManager.blockBase.sprite.transform.localScale.y * 2);
    tweenScaletable.Add("time", 0.6f);
    tweenScaletable.Add("islocal", true);
    tweenScaletable.Add("easetype", iTween.EaseType.linear);
    tweenScaletable.Add("oncompletetarget", gameObject);
    iTween.ScaleTo(sprite.gameObject, tweenScaletable);

    Hashtable tweenMovetable = new Hashtable();
    tweenMovetable.Add("x", -300);
    tweenMovetable.Add("y", 300);
    tweenMovetable.Add("z", -100);
    tweenMovetable.Add("time", 1.0f);
    tweenMovetable.Add("islocal", true);
    tweenMovetable.Add("easetype", iTween.EaseType.easeInBack);
    tweenMovetable.Add("oncomplete", "ClearBlockTweenEnd");
    tweenMovetable.Add("oncompletetarget", gameObject);
    iTween.MoveTo(sprite.gameObject, tweenMovetable);
    blockManager.fallTotal++;
  }

  /// <summary>
  /// Colors 0 to 2 have their own counters; any other color only lowers clearBlockExist.
  /// </summary>
  public void ClearBlockTweenEnd() {
    switch(blockColor) {
      case 0:
      blockManager.clearBlockATotal--;
      blockManager.clearBlockAExist--;
      break;
      case 1:
      blockManager.clearBlockBTotal--;
      blockManager.clearBlockBExist--;
      break;
      case 2:
      blockManager.clearBlockCTotal--;
      blockManager.clearBlockCExist--;
      break;
    }

    blockManager.clearBlockExist--;
    blockManager.BlockReleaseAndCreate(indexX, indexY);
    blockManager.fallTotal--;
  }

  /// <summary>
  /// If the type has fewer sprites than needed, sprite 0 is shown but blockColor keeps the
  /// requested value; for example, 3 names and color 5 show sprite 0 with blockColor 5.
  /// </summary>
  public void ChangeBlockColor(int color) {
    blockColor = color;

    if(blockManager.blockAttributeList[type].spriteNames.Count == 0) {
      sprite.color = (Color.white * 0);
    } else if(blockManager.blockAttributeList[type].spriteNames.Count > color) {
      sprite.SetSprite(blockManager.blockAttributeList[type].spriteNames[color]);
      sprite.color = (Color.white * 1);
    } else {
      sprite.SetSprite(blockManager.blockAttributeList[type].spriteNames[0]);
      sprite.color = (Color.white * 1);
    }
  }

  /// <summary>
  /// A color the new type has no sprite for is reset to 0; for example, 2 names and blockColor 3
  /// give blockColor 0. With no names at all, the color becomes 0 and the sprite turns transparent.
  /// </summary>
  public void SetType(int type) {
    this.type = type;
    if(blockManager.blockAttributeList[type].spriteNames.Count <= blockColor) {
      blockColor = 0;
    }
    ChangeBlockColor(blockColor);

    if(blockManager.blockAttributeList[type].bonusParticleMaterialList.Count > 0) {
      // If there are fewer bonus materials than colors, the previous material stays on the
      // particle system, but it still plays.
      if(blockManager.blockAttributeList[type].bonusParticleMaterialList.Count > blockColor) {
        bonusParticle.GetComponent<Renderer>().material = blockManager.blockAttributeList[type].bonusParticleMaterialList[blockColor];
      }
      bonusParticle.Play();
    } else {
      bonusParticle.Stop();
    }

    if(!string.IsNullOrEmpty(blockManager.blockAttributeList[type].onSpriteName)) {
      if(!hideSprite.gameObject.activeSelf) {
        hideSprite.gameObject.SetActive(true);
      }
      hideSprite.SetSprite(blockManager.blockAttributeList[type].onSpriteName);
    } else if(hideSprite.gameObject.activeSelf) {
      hideSprite.gameObject.SetActive(false);
    }

    // The background shows only for types without throughFlag; SetActive runs only when the state
    // has to change.
    if(background.activeSelf == blockManager.blockAttributeList[type].throughFlag) {
      background.SetActive(!blockManager.blockAttributeList[type].throughFlag);
    }
  }

  /// <summary>
  /// Starts from type 0, and each type with a nonzero value rolls on its own, with a later index
  /// replacing an earlier one. With values 0, 10 and 50, type 2 comes up with odds 1/50, type 1
  /// with 0.1 × 0.98 = 0.098, and type 0 otherwise; a value of 1 always wins its roll.
  /// </summary>
  public void TypeRandom() {
    SetType(0);
    for(int i = 0; i < blockManager.blockAttributeList.Count; i++) {
      if(blockManager.blockAttributeList[i].autoCreateProbability == 0) {
        continue;
      }
      int value = Random.Range(0, blockManager.blockAttributeList[i].autoCreateProbability);
      if(value == 0) {
        SetType(i);
      }
    }
  }

  /// <summary>
  /// This overload also runs SpecialRelease.
  /// </summary>
  public void TypeChangeTweenStart(int changeType) {
    TypeChangeTweenStart(changeType, true);
  }

  /// <summary>
  /// Shares ReleaseTweenStart's releaseFlag guard and counters and records changeType. ScaleFrom
  /// makes the sprite jump to 1.5 × the base scale and ease back to its current scale. Combos pass
  /// false so that no chained release follows.
  /// </summary>
  public void TypeChangeTweenStart(int changeType, bool specialReleaseFlag) {
    if(releaseFlag || !blockManager.blockAttributeList[type].releasePossible) {
      return;
    }

    this.changeType = changeType;
    releaseFlag = true;
    blockManager.releaseFlag = true;
    blockManager.releaseTotal++;
    Hashtable tweenScaletable = new Hashtable();
    tweenScaletable.Add("x", blockManager.blockBase.sprite.transform.localScale.x * 1.5f);
    tweenScaletable.Add("y", blockManager.blockBase.sprite.transform.localScale.y * 1.5f);
    tweenScaletable.Add("time", blockManager.blockReleaseTime);
    tweenScaletable.Add("islocal", true);
    tweenScaletable.Add("easetype", iTween.EaseType.easeInOutCubic);
    tweenScaletable.Add("oncomplete", "ReleaseTweenEnd");
    tweenScaletable.Add("oncompletetarget", gameObject);
    iTween.ScaleFrom(sprite.gameObject, tweenScaletable);

    if(specialReleaseFlag) {
      SpecialRelease();
    }
  }

  /// <summary>
  /// The material changes only while the particle system is stopped, so a burst that is playing
  /// keeps its color; blockColor must be a valid index into particleMaterials.
  /// </summary>
  void UpdateParticle() {
    if(particle.isStopped) {
      particle.GetComponent<Renderer>().material = blockManager.particleMaterials[blockColor];
    }
  }

  /// <summary>
  /// plateLife starts at 0, so the plate is hidden until life is added.
  /// </summary>
  void InitPlate() {
    if(plateLife <= 0 && plateSprite != null && plateSprite.gameObject.activeSelf) {
      plateSprite.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Does nothing without a plateSprite. Dropping from above 0 to 0 or below lowers plateTotal and
  /// plays the explosion; for example, life 1 with point -1 gives 0. From life 0, point -1 is
  /// clamped back to 0 and plateTotal is left alone.
  /// </summary>
  public void AddPlateLife(int point) {
    if(plateSprite == null) {
      return;
    }
    if(plateLife > 0) {
      plateLife += point;
      if(plateLife <= 0) {
        blockManager.plateTotal--;
        if(plateSprite.gameObject.activeSelf) {
          plateSprite.gameObject.SetActive(false);
          plateExplosion.GetComponent<Renderer>().material = blockManager.plateExplosionMaterial;
          plateExplosion.Play();
        }
      }
    } else {
      plateLife += point;
      if(plateLife > 0 && !plateSprite.gameObject.activeSelf) {
        plateSprite.gameObject.SetActive(true);
      }
    }
    if(plateLife < 0) {
      plateLife = 0;
    }
    UpdatePlateColor();
  }

  /// <summary>
  /// Sets life directly and shows or hides the plate like AddPlateLife, but never changes
  /// plateTotal or plays the explosion.
  /// </summary>
  public void SetPlateLife(int point) {
    if(plateSprite == null) {
      return;
    }
    if(plateLife > 0) {
      plateLife = point;
      if(plateLife <= 0 && plateSprite.gameObject.activeSelf) {
        plateSprite.gameObject.SetActive(false);
      }
    } else {
      plateLife = point;
      if(plateLife > 0 && !plateSprite.gameObject.activeSelf) {
        plateSprite.gameObject.SetActive(true);
      }
    }
    if(plateLife < 0) {
      plateLife = 0;
    }
    UpdatePlateColor();
  }

  /// <summary>
  /// Life 0 makes the plate transparent; values above 5 keep the last color set.
  /// </summary>
  void UpdatePlateColor() {
    switch(plateLife) {
      case 0:
        plateSprite.color = new Color(1.0f, 1.0f, 1.0f, 0);
      break;
      case 1:
        plateSprite.color = new Color(1.0f, 1.0f, 1.0f, 1);
      break;
      case 2:
        plateSprite.color = new Color(0.5f, 0.5f, 0.5f, 1);
      break;
      case 3:
        plateSprite.color = new Color(0.0f, 0.6f, 0.0f, 1);
      break;
      case 4:
        plateSprite.color = new Color(0.0f, 0.0f, 0.9f, 1);
      break;
      case 5:
        plateSprite.color = new Color(0.8f, 0.0f, 0.0f, 1);
      break;
    }
  }
}

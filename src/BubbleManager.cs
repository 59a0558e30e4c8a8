/*
 * Runs a hexagonal bubble-shooter board. CreateBubbles builds a bubbles grid and a parallel
 * fallBubbles grid from a per-stage character layout. Update reads touch in Catch and draws a
 * dotted aiming guide with raycasts in updateRay, and correctBubble snaps the landed shot into a
 * free cell. checkBubbleStart then flood-fills same-colored neighbors, lets special blocks spread
 * the release, and checkCeilingAll flags every bubble no longer connected to row 0 or a stone.
 * These passes only set per-bubble flags; updateRelease applies them on a later frame, hides each
 * flagged bubble, animates its twin, recounts bubbleNum and chooses the queued colors again from
 * the basic colors 0 to 4 still on the board.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// One component owns every board object: the grid, the fall twins, the guide dots, the particles
/// and the three queue bubbles. Start calls CreateBubbles, and most other methods index those
/// arrays directly. They therefore need CreateBubbles to have run with bubbleBase, particleBase and
/// the material list assigned.
/// </summary>
public class BubbleManager : MonoBehaviour
{
    /// <summary>
    /// An Item value is an index into the static itemUseFlag array. For the first three values it
    /// is also an index into itemBubblesChar. Max is only the count, 4, and Reflection has no
    /// character because SetItem handles it separately.
    /// </summary>
    public enum Item
    {
        Bomb = 0,
        AllColor,
        SameColor,
        Reflection,
        Max
    }

    /// <summary>
    /// Template cloned for every grid, fall, guide and queue bubble. Its local position is the
    /// center of cell (0,0), its scales are copied onto each clone, and CreateBubbles deactivates
    /// it once cloning is done.
    /// </summary>
    public Bubble bubbleBase;

    /// <summary>
    /// Grid width and height. Every board array is indexed [y, x] within these bounds, and each
    /// neighbor helper rejects indexes outside them.
    /// </summary>
    public int bubbleTotalX;
    public int bubbleTotalY;
    /// <summary>
    /// Number of top rows kept visible and counted when the board is filled at random instead of
    /// from stage data. Rows from this index down are hidden.
    /// </summary>
    public int bubbleUseY;
    /// <summary>
    /// Minimum group size, shot bubble included, that releases a match and triggers the ceiling
    /// check. A countdown blast can also push the count over it.
    /// </summary>
    public int bubbleReleaseCount;

    /// <summary>
    /// Horizontal and vertical cell spacing. Odd rows sit half of bubbleOffsetX further right, so
    /// with 40 the cell (2,1) is 40 * 2 + 20 = 100 units right of cell (0,0).
    /// </summary>
    public float bubbleOffsetX;
    public float bubbleOffsetY;
    public float bubbleCreateHeight;

    /// <summary>
    /// Radius given to the shot bubble's sphere collider when it is created. Placed grid bubbles
    /// use 20 instead.
    /// </summary>
    public float nextBubbleRadius;

    public ParticleSystem particleBase;

    /// <summary>
    /// Number of guide dots. CreateBubbles overwrites it according to the world mode, and a
    /// Reflection item can overwrite it again before the dot array is sized.
    /// </summary>
    public int rayBubbleTotal;
    /// <summary>
    /// Flat list of (stage threshold, dot count) pairs read two at a time. A later matching pair
    /// overwrites an earlier one, so with {1, 20, 10, 15} stage 12 ends at 15 dots and stage 5 at
    /// 20.
    /// </summary>
    public List<int> rayBubbleStageAndReduce;
    public int rayBubbleTotalDifficult;
    public int rayBubbleTotalWednesday;
    /// <summary>
    /// Multiplier on the first dot's world scale that gives the sphere-cast radius used to decide
    /// what the shot would touch.
    /// </summary>
    public float shootBubbleRadiusCollision;
    /// <summary>
    /// Spacing between guide dots along the aim line. Dots start two spacings out from the shot
    /// bubble.
    /// </summary>
    public float rayBubbleOffset;
    /// <summary>
    /// Dot sprites pulse between rayBubbleScaleMin and rayBubbleScaleMin plus this amount. The sum
    /// times bubbleOffsetX is also the visible dot radius used to stop dots short of a bubble.
    /// </summary>
    public float rayBubbleScaleMax_Min;
    public float rayBubbleScaleMin;

    /// <summary>
    /// Sprite and particle-material sets indexed by Bubble.type. The first CreateBubbles adds one
    /// set holding all names and materials in the same order, so a color number indexes both of its
    /// lists.
    /// </summary>
    public List<Bubble.Attribute> bubbleAttributeList = new List<Bubble.Attribute>();
    [HideInInspector]
    public Bubble[,] bubbles;
    [HideInInspector]
    public Bubble[,] fallBubbles;
    [HideInInspector]
    public List<Bubble> stoneBubbles = new List<Bubble>();
    [HideInInspector]
    public List<Bubble> randomBubbles = new List<Bubble>();
    [HideInInspector]
    public List<Bubble> randomBotherBubbles = new List<Bubble>();
    [HideInInspector]
    public List<Bubble> timeLimitBubbles = new List<Bubble>();
    [HideInInspector]
    public Bubble nextBubble;
    [HideInInspector]
    public Bubble nextBubbleBuff;
    [HideInInspector]
    public Bubble nextNextBubble;
    [HideInInspector]
    public Bubble[] rayBubbles;
    [HideInInspector]
    public int[] bubbleNum;
    [HideInInspector]
    public List<Bubble> normalBubbles = new List<Bubble>();
    [HideInInspector]
    public int diamondNum;

    /// <summary>
    /// Particle materials in the same order as spriteNames. It needs at least as many entries as
    /// there are sprite names, or the setup loop throws.
    /// </summary>
    public List<Material> particleMaterials;

    /// <summary>
    /// Block characters for Bomb, AllColor and SameColor, indexed by Item value. SetOtherBlock
    /// turns them into colors 15, 16 and 19.
    /// </summary>
    private char[] itemBubblesChar = { 'w', 'v', '=' };

    /// <summary>
    /// Single particle system played at the shot bubble when a star shot lands.
    /// </summary>
    private ParticleSystem nextParticle;

    /// <summary>
    /// Callback lists. diamondEndCallMethodList runs when notExplosionTime reaches 0,
    /// collectFinishCallMethodList after each ceiling check, and shootSuccessCallMethodList after
    /// an accepted shot. initTutorialCallMethodList runs after creation, after a swap and after
    /// each release pass.
    /// </summary>
    public List<CallMethod> diamondEndCallMethodList;
    public List<CallMethod> collectFinishCallMethodList;
    public List<CallMethod> shootSuccessCallMethodList;
    public List<CallMethod> initTutorialCallMethodList;

    /// <summary>
    /// fallFinishSound is cloned into every fall twin and into the shot bubble, as a child of each.
    /// </summary>
    public AudioSource fallFinishSound;
    public AudioSource crashSound;

    /// <summary>
    /// While true, CreateBubbles builds the attribute set, applies SetType and reads the stage
    /// layout. While false, it refills the board with random colors.
    /// </summary>
    [HideInInspector]
    public bool firstCreate = true;

    /// <summary>
    /// One particle per cell, appended in row-major order as fallBubbles is filled. Index y *
    /// bubbleTotalX + x therefore belongs to cell (x, y).
    /// </summary>
    private List<ParticleSystem> particleList = new List<ParticleSystem>();

    /// <summary>
    /// normalBubbleNum is the number of basic shootable colors, 0 to 4. colorStoneIndex is the
    /// first stone color, so stone color c belongs to basic color c - 7.
    /// </summary>
    private int normalBubbleNum = 5;
    private int colorStoneIndex = 7;

    /// <summary>
    /// One sprite name per color number as used throughout this class, 0 to 28. Its 29 entries size
    /// bubbleNum and fix the order of the particle materials.
    /// </summary>
    private List<string> spriteNames = new List<string>{"block_1_1",
                                                 "block_2_1",
                                                 "block_3_1",
                                                 "block_4_1",
                                                 "block_5_1",
                                                 "block_7_1",
                                                 "block_8_1",
                                                 "block_9_1",
                                                 "block_10_1",
                                                 "block_11_1",
                                                 "block_12_1",
                                                 "block_14_1",
                                                 "block_15_1",
                                                 "block_17_1",
                                                 "block_16_1",
                                                 "block_18_1",
                                                 "block_19_1",
                                                 "block_20_1",
                                                 "block_21_1",
                                                 "block_22_1",
                                                 "block_23_1",
                                                 "block_24_1",
                                                 "block_27_1",
                                                 "block_28_1",
                                                 "block_31_1",
                                                 "block_32_1",
                                                 "block_28_1",
                                                 "block_29_1",
                                                 "block_30_1"};

    /// <summary>
    /// Cracked stone sprites indexed by color - colorStoneIndex + 1. Color 6 uses entry 0, and
    /// colors 7 to 11 use entries 1 to 5.
    /// </summary>
    private List<string> spriteBreakStoneNames = new List<string> { "block_8_2",
                                                             "block_9_2",
                                                             "block_10_2",
                                                             "block_11_2",
                                                             "block_12_2",
                                                             "block_14_2" };

    /// <summary>
    /// Characters SetOtherBlock can receive when a cell becomes a random obstacle, either from a
    /// '!' cell or from a color-24 countdown.
    /// </summary>
    private char[] randomBotherBubblesChar = { '0', 'z', '&', '%', ';', '<', '>' };

    /// <summary>
    /// Characters a color-22 block can turn into when a match breaks next to it.
    /// </summary>
    private char[] treasureBubblesChar = { 'w', 'v', '~', '|', '=', 's' };

    /// <summary>
    /// Screen position of the current touch. Catch resets it to zero every frame before reading
    /// input.
    /// </summary>
    private Vector3 touchPos = Vector3.zero;

    /// <summary>
    /// Count of updateRelease calls left before diamondEndCallMethodList runs; -1 means idle.
    /// Placements and star shots set it to 2, and the callbacks run on the call that brings it to
    /// 0.
    /// </summary>
    [HideInInspector]
    public int notExplosionTime = -1;

    /// <summary>
    /// Material applied to nextParticle by playParticleNextBubble.
    /// </summary>
    public Material starBubbleParticleMaterial;

    //コリジョン判定系
    [HideInInspector]
    public bool swapFlag;
    /// <summary>
    /// Cleared by correctBubble when the shot can sit beside the struck bubble in the same row; the
    /// move to the row below is then skipped.
    /// </summary>
    bool bBothSideUse = true;
    /// <summary>
    /// Length of the current guide segment, reused for the straight ray, the reflection and every
    /// recursion.
    /// </summary>
    private float distance;
    /// <summary>
    /// Sphere-cast radius, recomputed in each updateRay from the first dot's world scale.
    /// </summary>
    private float sphereRadius;
    /// <summary>
    /// Bit masks for the Wall and Bubble layers. Bubbles moved to the TargetBubble or FallBubble
    /// layer are therefore not hit by the casts.
    /// </summary>
    private int layerMaskWall;
    private int layerMaskBubble;
    /// <summary>
    /// What the latest sphere cast touched. A collider named Roof counts as roof, any BoxCollider
    /// as a wall, and anything else as a bubble.
    /// </summary>
    private bool isHitWall;
    private bool isHitRoof;
    private bool isHitBubble;
    /// <summary>
    /// Index of the next free guide dot. It carries through the straight segment, the reflection
    /// and every recursion, so dots are numbered continuously across bounces.
    /// </summary>
    private int cntRayBubble;
    /// <summary>
    /// Dot index where the current reflected segment started. Its first dot is then at distance 0
    /// from the bounce point plus remainderDistance.
    /// </summary>
    private int cntRayBubbleBuff;
    private float calcDistance;
    private float rayBubbleScale;
    /// <summary>
    /// How far past the segment end the next dot would have fallen. It is added on the following
    /// segment so the spacing continues evenly across a bounce.
    /// </summary>
    private float remainderDistance;
    private Vector3 hitPos;
    /// <summary>
    /// Separate hit records per segment. The plain ray gives the segment length, and the sphere
    /// cast decides what was touched.
    /// </summary>
    private RaycastHit hitRay;
    private RaycastHit hitRaySphere;
    private RaycastHit hitRayReflection;
    private RaycastHit hitRaySphereReflection;
    private RaycastHit hitRayRecursion;
    private RaycastHit hitRaySphereRecursion;
    private Ray shootRay;
    private Ray shootRayReflection;
    private Ray shootRayRecursion;
    /// <summary>
    /// bTouchUp is set only for the frame a touch ends, and bTouch while it is held. Catch clears
    /// both at the start of every call.
    /// </summary>
    bool bTouchUp;
    bool bTouch;
    /// <summary>
    /// Unit aim direction in world XY, from the shot bubble toward the touch point.
    /// </summary>
    private Vector2 direction;
    private Vector2 directionReflect;
    private Vector2 directionRecursion;
    private Vector3 touchWorld;
    /// <summary>
    /// True from an accepted release until SetNextBubble runs. Meanwhile it blocks input reading,
    /// guide updates and swapping.
    /// </summary>
    private bool bShoot;
    private Touch touch;
    /// <summary>
    /// angle is the aim in radians from atan2. unforgiveAngle is a fraction of pi cut from both
    /// ends, so 0.05 allows only aims between 9 and 171 degrees.
    /// </summary>
    public float angle;
    public float angleArchery;
    public float unforgiveAngle;
    /// <summary>
    /// Shot speed, split into x and y parts along the unit direction when the shot is accepted.
    /// </summary>
    public float bubbleSpeed;
    //出現位置
    public Vector3 nextBubblePos;
    /// <summary>
    /// Local positions of the two queue slots. Swap and refill start each sprite at the difference
    /// between the slots.
    /// </summary>
    public Vector3 nextNextBubblePos;
    //矢
    public Archery archery;
    //ターン終了後の特殊バブル動作(連鎖など)
    [HideInInspector]
    public bool continueFlag = false;
    //ダイヤの数チェック
    private int diamondCheckNum;
    /// <summary>
    /// Set by correctBubble from the struck bubble's color. Color 20 makes the placed bubble color
    /// 20 and skips the match search; color 21 grows bubbles beside the struck cell.
    /// </summary>
    private bool bInfection;
    private bool bGrowth;
    /// <summary>
    /// Cell of the struck color-21 bubble, read afterwards by checkGrowthBubble.
    /// </summary>
    private int collBubbleX;
    private int collBubbleY;
    //リリース可能チェックフラグ
    [HideInInspector]
    public bool releaseCheckFlag;
    //ボールが規定数以下の場合
    public bool ballUnderMaxFlag;
    //揃った数チェック
    private int countColor;
    //落とすバブルの色
    public int breakColor;
    /// <summary>
    /// Scratch position shared by the placement, refill and particle methods. Each one writes the
    /// fields it needs just before using it.
    /// </summary>
    private Vector3 pos;
    /// <summary>
    /// Scratch value holding a color minus colorStoneIndex in the break checks. A result from -1 to
    /// 4 means the cell is a stone.
    /// </summary>
    private int bubbleColor;
    //停止フラグ
    [HideInInspector]
    public bool stopFlag = false;
    /// <summary>
    /// stopGearFlag only stops Catch from reading touches. stopFlag above skips the whole of
    /// Update.
    /// </summary>
    [HideInInspector]
    public bool stopGearFlag = false;
    //スコア
    public int addScoreValue;
    /// <summary>
    /// Listeners run by addScore. They take no argument, so the points are left in addScoreValue
    /// for the duration of the call.
    /// </summary>
    public List<Action> bubbleReleaseFuncs = new List<Action>();
    //スター用
    public bool starBubbleFlag = false;
    /// <summary>
    /// Indicator object that SetBubble5Left shows and animates with its scale and alpha tweens.
    /// </summary>
    public GameObject Bubble5Left;
    //アイテム
    public static bool[] itemUseFlag = new bool[(int)Item.Max];
    /// <summary>
    /// Dot count used instead of rayBubbleTotal when the Reflection item is used. reflectFlag then
    /// lets the guide continue past walls.
    /// </summary>
    public int rayBubblerayBubbleTotalReflection;
    public bool reflectFlag;

    // Use this for initialization
    public void Init()
    {
        InitStop();
    }

    /// <summary>
    /// The board is built on the first frame, so the inspector references must already be set by
    /// then.
    /// </summary>
    void Start()
    {
        CreateBubbles();
    }

    //バブルの作成と初期設定
    //シーンの切れ目で生成した際、他のオブジェクトのアクティブタイミングによりnull参照が出る場合があり。その場合は手動でバブル用のオブジェクトコンポーネントを付与すること
    public void CreateBubbles()
    {
        // Without a template nothing can be cloned, so the whole setup is skipped and the board
        // arrays stay unallocated.
        if (bubbleBase == null)
        {
            return;
        }
        //初期化時のみ実行
        if (firstCreate)
        {
            // One counter per sprite name, so every color number has a slot, not only the basic
            // ones.
            bubbleNum = new int[spriteNames.Count];
            //スプライト、パーティクル用マテリアルを代入
            Bubble.Attribute attribute = new Bubble.Attribute();
            // Names and materials are copied in one loop, so material i belongs to color i.
            for (int i = 0; i < spriteNames.Count; i++)
            {
                attribute.spriteNames.Add(spriteNames[i]);
                attribute.particleMaterialList.Add(particleMaterials[i]);
                bubbleNum[i] = 0;
            }
            bubbleAttributeList.Add(attribute);
        }

        //ワールドから画像を作成
        int stageNumber = WorldManager.GetStageNumber();
        // The stage strings come in pairs per stage. The layout for stage n is entry (n - 1) * 2 +
        // 1, read cell by cell further down.
        string[] stageDatas = WorldManager.GetStageData();

        // The guide length is chosen by world mode; any other mode keeps the current
        // rayBubbleTotal.
        if (WorldManager.worldMode == WorldManager.Mode.Normal)
        {
            // Walks the pairs in list order, so the result is the last pair whose threshold the
            // stage has reached.
            for (int i = 0; i < rayBubbleStageAndReduce.Count; i += 2)
            {
                if (stageNumber >= rayBubbleStageAndReduce[i])
                {
                    rayBubbleTotal = rayBubbleStageAndReduce[i + 1];
                }
            }
        }
        else if (WorldManager.worldMode == WorldManager.Mode.Difficult)
        {
            rayBubbleTotal = rayBubbleTotalDifficult;
        }

        else if (WorldManager.worldMode == WorldManager.Mode.Wednesday ||
                 WorldManager.worldMode == WorldManager.Mode.Event1)
        {
            rayBubbleTotal = rayBubbleTotalWednesday;
        }

        //バブル作成
        if (bubbles == null)
        {
            // The arrays are allocated only once. A later CreateBubbles reuses the existing
            // objects and only resets them.
            bubbles = new Bubble[bubbleTotalY, bubbleTotalX];
        }
        if (fallBubbles == null)
        {
            fallBubbles = new Bubble[bubbleTotalY, bubbleTotalX];
        }
        // A missing stage number (-1) is stored back as 1, so the layout index below is not
        // computed from -1.
        if (stageNumber == -1)
        {
            stageNumber = 1;
            WorldManager.SetStageNumber(stageNumber);
        }
        // diamondNum is rebuilt from the layout; on a random refill it stays 0.
        diamondNum = 0;
        for (int y = 0; y < bubbleTotalY; y++)
        {
            for (int x = 0; x < bubbleTotalX; x++)
            {
                //バブル生成
                if (bubbles[y, x] == null)
                {
                    // Grid bubbles go on the Bubble layer so the aiming casts can hit them.
                    bubbles[y, x] = GameObject.Instantiate(bubbleBase.gameObject).GetComponent<Bubble>();
                    bubbles[y, x].transform.parent = bubbleBase.transform.parent;
                    bubbles[y, x].name = "Bubble" + y + "_" + x;
                    bubbles[y, x].gameObject.layer = LayerMask.NameToLayer("Bubble");
                }
                // A new fall twin gets its own sound and loses its collider. Its particle is
                // created in the same branch, which keeps particleList in row-major order.
                if (fallBubbles[y, x] == null)
                {
                    fallBubbles[y, x] = GameObject.Instantiate(bubbleBase.gameObject).GetComponent<Bubble>();
                    fallBubbles[y, x].transform.parent = bubbleBase.transform.parent;
                    fallBubbles[y, x].name = "FallBubble" + y + "_" + x;
                    fallBubbles[y, x].gameObject.layer = LayerMask.NameToLayer("FallBubble");
                    fallBubbles[y, x].fallSound = Instantiate(fallFinishSound) as AudioSource;
                    fallBubbles[y, x].fallSound.transform.parent = fallBubbles[y, x].transform;
                    Destroy(fallBubbles[y, x].gameObject.GetComponent<SphereCollider>());

                    //パーティクル作成
                    particleList.Add(GameObject.Instantiate(particleBase.gameObject).GetComponent<ParticleSystem>());
                    // The new particle's index equals the number of particles added so far,
                    // because both loops walk row by row.
                    particleList[y * bubbleTotalX + x].transform.parent = particleBase.transform.parent;
                    particleList[y * bubbleTotalX + x].name = "Particle" + y + "_" + x;
                }

                // Odd rows shift half a cell to the right and rows step down by bubbleOffsetY.
                // This is the layout the six-neighbor lists in checkBubble and its siblings
                // assume.
                pos = bubbles[y, x].transform.localPosition;
                pos.x = bubbleBase.transform.localPosition.x + (bubbleOffsetX * x) + ((bubbleOffsetX / 2.0f) * (y % 2));
                pos.y = bubbleBase.transform.localPosition.y - (bubbleOffsetY * y);
                bubbles[y, x].transform.localPosition = pos;
                bubbles[y, x].transform.localScale = bubbleBase.transform.localScale;
                bubbles[y, x].sprite.transform.localEulerAngles = Vector3.zero;
                //フラグ設定
                bubbles[y, x].releaseFlag = false;
                bubbles[y, x].status = Bubble.Status.Wait;
                bubbles[y, x].releaseType = Bubble.Release.Normal;
                bubbles[y, x].indexX = x;
                bubbles[y, x].indexY = y;
                // The type is applied only on the first build. It selects the entry of
                // bubbleAttributeList used for sprites and particles.
                if (firstCreate)
                {
                    bubbles[y, x].SetType((int)Bubble.Type.Normal);
                }
                //取得した文字から色を決める
                //色振り分け
                fallBubbles[y, x].transform.localPosition = pos;
                fallBubbles[y, x].transform.localScale = bubbleBase.transform.localScale;
                fallBubbles[y, x].sprite.transform.localEulerAngles = Vector3.zero;
                //フラグ設定
                fallBubbles[y, x].releaseFlag = false;
                fallBubbles[y, x].status = Bubble.Status.Wait;
                fallBubbles[y, x].indexX = x;
                fallBubbles[y, x].indexY = y;
                // Twins start hidden and are shown only while a release animates.
                if (fallBubbles[y, x].gameObject.activeSelf)
                {
                    fallBubbles[y, x].gameObject.SetActive(false);
                }

                // stageNumber was replaced by 1 above when it was -1, so in practice this branch
                // depends on firstCreate alone.
                if (stageNumber != -1 && firstCreate)
                {
                    // One character per cell, row by row. In a 10-wide grid, cell (3,2) reads
                    // character 3 + 2 * 10 = 23.
                    char setData = stageDatas[(stageNumber - 1) * 2 + 1][x + y * bubbleTotalX];
                    // '-' leaves the cell empty, and an inactive grid object is how the rest of
                    // the code recognizes a free cell.
                    if (setData == '-')
                    {
                        if (bubbles[y, x].gameObject.activeSelf)
                        {
                            bubbles[y, x].gameObject.SetActive(false);
                        }
                    }
                    else if (setData >= '1' && setData <= '5')
                    {
                        // Digits '1' to '5' give basic colors 0 to 4. These are the only cells
                        // added to normalBubbles.
                        bubbles[y, x].ChangeBubbleColor(int.Parse(setData.ToString()) - 1);
                        bubbleNum[bubbles[y, x].bubbleColor]++;
                        if (!bubbles[y, x].gameObject.activeSelf)
                        {
                            bubbles[y, x].gameObject.SetActive(true);
                        }
                        // The diamond sprite is also used as the marker of random and countdown
                        // blocks, so every branch sets its visibility explicitly.
                        if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                        {
                            bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                        }
                        normalBubbles.Add(bubbles[y, x]);
                    }
                    else if (setData >= 'a' && setData <= 'e')
                    {
                        // Letters 'a' to 'e' are basic colors 0 to 4 carrying a diamond, each
                        // counted in diamondNum.
                        bubbles[y, x].ChangeBubbleColor(setData - 'a');
                        bubbleNum[bubbles[y, x].bubbleColor]++;
                        diamondNum++;
                        bubbles[y, x].diamondFlag = true;
                        if (!bubbles[y, x].gameObject.activeSelf)
                        {
                            bubbles[y, x].gameObject.SetActive(true);
                        }
                        if (!bubbles[y, x].diamondSprite.gameObject.activeSelf)
                        {
                            bubbles[y, x].diamondSprite.gameObject.SetActive(true);
                        }
                    }
                    else if (setData >= 'f' && setData <= 'j')
                    {
                        // Letters 'f' to 'j' become stone colors 7 to 11 with two hits. Each
                        // counts for its stone color and its basic color, so 'g' adds to
                        // bubbleNum[8] and bubbleNum[1].
                        bubbles[y, x].ChangeBubbleColor(setData - 'f' + colorStoneIndex);
                        bubbleNum[bubbles[y, x].bubbleColor - colorStoneIndex]++;
                        bubbleNum[bubbles[y, x].bubbleColor]++;
                        if (!bubbles[y, x].gameObject.activeSelf)
                        {
                            bubbles[y, x].gameObject.SetActive(true);
                        }
                        if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                        {
                            bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                        }
                        // stoneBreakOne lowers stoneLife by one per hit and pops the stone at 0.
                        bubbles[y, x].stoneLife = 2;
                        stoneBubbles.Add(bubbles[y, x]);
                    }
                    else if (setData >= 'k' && setData <= 'o')
                    {
                        // Letters 'k' to 'o' are the same stones already cracked. They have one
                        // hit left and use sprite entry color - 7 + 1, so 'k' gives color 7 and
                        // entry 1.
                        bubbles[y, x].ChangeBubbleColor(setData - 'k' + colorStoneIndex);
                        bubbleNum[bubbles[y, x].bubbleColor - colorStoneIndex]++;
                        bubbleNum[bubbles[y, x].bubbleColor]++;
                        if (!bubbles[y, x].gameObject.activeSelf)
                        {
                            bubbles[y, x].gameObject.SetActive(true);
                        }
                        if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                        {
                            bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                        }
                        bubbles[y, x].stoneLife = 1;
                        bubbles[y, x].sprite.spriteName = spriteBreakStoneNames[bubbles[y, x].bubbleColor - colorStoneIndex + 1];
                        stoneBubbles.Add(bubbles[y, x]);
                    }
                    else if (setData == '+')
                    {
                        // '+' is color 6 with two hits. It is not counted toward any basic color,
                        // and checkBubbleBreak cracks it beside a match of any color.
                        bubbles[y, x].ChangeBubbleColor(6);
                        if (!bubbles[y, x].gameObject.activeSelf)
                        {
                            bubbles[y, x].gameObject.SetActive(true);
                        }
                        if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                        {
                            bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                        }
                        bubbleNum[bubbles[y, x].bubbleColor]++;
                        bubbles[y, x].stoneLife = 2;
                        stoneBubbles.Add(bubbles[y, x]);
                    }
                    else if (setData == 'x')
                    {
                        // 'x' is color 6 with one hit left and shows cracked entry 6 - 7 + 1 = 0.
                        bubbles[y, x].ChangeBubbleColor(6);
                        if (!bubbles[y, x].gameObject.activeSelf)
                        {
                            bubbles[y, x].gameObject.SetActive(true);
                        }
                        if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                        {
                            bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                        }
                        bubbleNum[bubbles[y, x].bubbleColor]++;
                        bubbles[y, x].stoneLife = 1;
                        bubbles[y, x].sprite.spriteName = spriteBreakStoneNames[bubbles[y, x].bubbleColor - colorStoneIndex + 1];
                        stoneBubbles.Add(bubbles[y, x]);
                    }
                    else if (setData == '*')
                    {
                        // '*' gives color 5. That is outside the basic range drawn for shots and
                        // outside the stone range, so it is removed by falling or by area effects
                        // rather than by matching.
                        bubbles[y, x].ChangeBubbleColor(5);
                        if (!bubbles[y, x].gameObject.activeSelf)
                        {
                            bubbles[y, x].gameObject.SetActive(true);
                        }
                        if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                        {
                            bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                        }
                        bubbleNum[bubbles[y, x].bubbleColor] += 1;
                    }
                    else
                    {
                        // Every other character goes to SetOtherBlock. An unknown character there
                        // only resets the layer.
                        SetOtherBlock(setData, x, y);
                    }
                }
                else
                {
                    //ランダムで決定、ただし出現色は決まってる
                    int normalBubbleNum = bubbleAttributeList[bubbles[y, x].type].spriteNames.Count;
                    // This local count hides the field of the same name and spans every sprite
                    // name of the bubble's attribute set. A random refill can therefore pick any
                    // color number, not only 0 to 4.
                    bubbles[y, x].ChangeBubbleColor(UnityEngine.Random.Range(0, normalBubbleNum));

                    // Only the top bubbleUseY rows are counted and kept visible.
                    if (y < bubbleUseY)
                    {
                        bubbleNum[bubbles[y, x].bubbleColor]++;
                    }
                    else
                    {
                        if (bubbles[y, x].gameObject.activeSelf)
                        {
                            bubbles[y, x].gameObject.SetActive(false);
                        }
                    }
                    if (fallBubbles[y, x].gameObject.activeSelf)
                    {
                        fallBubbles[y, x].gameObject.SetActive(false);
                    }
                }
            }
        }

        // Separate particle for the shot bubble, placed by playParticleNextBubble.
        nextParticle = GameObject.Instantiate(particleBase.gameObject).GetComponent<ParticleSystem>();
        nextParticle.transform.parent = particleBase.transform.parent;
        nextParticle.name = "Particle_Next";

        // The templates are hidden so they do not show or collide as board pieces.
        if (bubbleBase.gameObject.activeSelf)
        {
            bubbleBase.gameObject.SetActive(false);
        }
        if (particleBase.gameObject.activeSelf)
        {
            particleBase.gameObject.SetActive(false);
        }

        //生成したボールを振り分ける
        SetRandomBubbles();

        //アイテムバブルをセットする
        SetItem();

        //レイバブル作成
        rayBubbles = null;
        // SetItem has already run, so a Reflection item's dot count is the one that sizes the new
        // array.
        if (rayBubbles == null)
        {
            rayBubbles = new Bubble[rayBubbleTotal];
        }
        // Dots start parked to the left and hidden until updateRay places them.
        Vector3 initposRayBubble = new Vector3(-200.0f, 0.0f, 0.0f);
        for (int i = 0; i < rayBubbleTotal; i++)
        {
            if (rayBubbles[i] == null)
            {
                rayBubbles[i] = GameObject.Instantiate(bubbleBase.gameObject).GetComponent<Bubble>();
                rayBubbles[i].transform.parent = bubbleBase.transform.parent;
                rayBubbles[i].name = "RayBubble_" + i;
                rayBubbles[i].gameObject.layer = LayerMask.NameToLayer("RayBubble");
            }
            rayBubbles[i].transform.localPosition = initposRayBubble;
            rayBubbles[i].transform.localScale = Vector3.one;
            rayBubbles[i].sprite.transform.localEulerAngles = Vector3.zero;
            // The initial dot scale is the template sprite scale times the top of the pulse range.
            rayBubbles[i].sprite.transform.localScale = bubbleBase.sprite.transform.localScale * (rayBubbleScaleMax_Min + rayBubbleScaleMin);
            //フラグ設定
            rayBubbles[i].releaseFlag = false;
            rayBubbles[i].status = Bubble.Status.Wait;
            if (rayBubbles[i].gameObject.activeSelf)
            {
                rayBubbles[i].gameObject.SetActive(false);
            }
            // Dots lose their collider so the aiming casts pass through them.
            Destroy(rayBubbles[i].gameObject.GetComponent<SphereCollider>());
        }
        // The aim starts straight up, at pi / 2 radians.
        angleArchery = Mathf.PI / 2.0f;

        // Needs the grid, twins and particle list built above, so it runs after them.
        initPlayParticle();

        //次に放つボールを作成
        nextBubble = GameObject.Instantiate(bubbleBase.gameObject).GetComponent<Bubble>();
        nextBubble.transform.parent = bubbleBase.transform.parent;
        nextBubble.name = "nextBubble";
        // Only the shot bubble goes on the NextBubble layer and gets the configured collider
        // radius.
        nextBubble.gameObject.layer = LayerMask.NameToLayer("NextBubble");
        nextBubble.fallSound = Instantiate(fallFinishSound) as AudioSource;
        nextBubble.fallSound.transform.parent = nextBubble.transform;
        nextBubble.soundFlag = true;
        // Index -1 on both axes marks the queue bubbles as outside the grid.
        nextBubble.indexX = -1;
        nextBubble.indexY = -1;
        SphereCollider colliderNextBubble = nextBubble.transform.GetComponent<SphereCollider>();
        colliderNextBubble.radius = nextBubbleRadius;

        nextNextBubble = GameObject.Instantiate(bubbleBase.gameObject).GetComponent<Bubble>();
        nextNextBubble.transform.parent = bubbleBase.transform.parent;
        nextNextBubble.name = "nextNextBubble";
        // The queued bubble and the refill copy use the FallBubble layer, which the aiming masks
        // leave out.
        nextNextBubble.gameObject.layer = LayerMask.NameToLayer("FallBubble");
        nextNextBubble.indexX = -1;
        nextNextBubble.indexY = -1;
        //バックアップ
        nextBubbleBuff = GameObject.Instantiate(bubbleBase.gameObject).GetComponent<Bubble>();
        nextBubbleBuff.transform.parent = bubbleBase.transform.parent;
        nextBubbleBuff.name = "nextBubbleBuff";
        nextBubbleBuff.gameObject.layer = LayerMask.NameToLayer("FallBubble");
        nextBubbleBuff.indexX = -1;
        nextBubbleBuff.indexY = -1;

        //next系の初期化
        initNextBubble();

        // The ray is created once here; updateRay only changes its origin and direction later.
        shootRay = new Ray(nextBubble.transform.position, Vector3.zero);

        //チュートリアル用メソッド
        for (int i = 0; i < initTutorialCallMethodList.Count; i++)
        {
            initTutorialCallMethodList[i].Send();
        }
    }

    //いろいろセット
    private void SetOtherBlock(char data, int x, int y)
    {
        // Each case sets one color number, shows the cell and counts that color in bubbleNum. The
        // cases differ only where a block also needs a flag, a marker sprite, a list entry or a
        // collider change.
        switch (data)
        {
            // 'w' is color 15, which SetSpechialBubbleFunc turns into a blast over the six
            // neighbors.
            case 'w':
                bubbles[y, x].ChangeBubbleColor(15);
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                break;
            // 'v' is color 16, which checkBubbleState accepts as a member of a group of any color.
            case 'v':
                bubbles[y, x].ChangeBubbleColor(16);
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                break;
            // '~' is color 17, which releases its whole row when an effect reaches it.
            case '~':
                bubbles[y, x].ChangeBubbleColor(17);
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                break;
            // '|' is color 18, which releases its whole column.
            case '|':
                bubbles[y, x].ChangeBubbleColor(18);
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                break;
            // '=' is color 19, which releases every bubble of the current breakColor.
            case '=':
                bubbles[y, x].ChangeBubbleColor(19);
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                break;
            // '&' is color 20. A shot landing against it becomes color 20 as well and skips the
            // match search.
            case '&':
                bubbles[y, x].ChangeBubbleColor(20);
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                break;
            // '%' is color 21. A shot landing against it grows new bubbles around the struck cell.
            case '%':
                bubbles[y, x].ChangeBubbleColor(21);
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                break;
            // '?' keeps the cell's current color, shows the marker and joins randomBubbles, whose
            // colors SetRandomBubbles draws again.
            case '?':
                bubbles[y, x].randomBaseFlag = true;
                bubbles[y, x].diamondSprite.spriteName = "block_25_1";
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (!bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(true);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                randomBubbles.Add(bubbles[y, x]);
                break;
            // '!' joins randomBotherBubbles. SetRandomBubbles later calls back into this method
            // with a random obstacle character for the cell.
            case '!':
                bubbles[y, x].randomBotherFlag = true;
                bubbles[y, x].diamondSprite.spriteName = "block_25_1";
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (!bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(true);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                randomBotherBubbles.Add(bubbles[y, x]);
                break;
            // ';' is color 26; striking it sets ballUnderMaxFlag.
            case ';':
                bubbles[y, x].ChangeBubbleColor(26);
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                break;
            // '<' is color 27; striking it fills every empty cell of its row.
            case '<':
                bubbles[y, x].ChangeBubbleColor(27);
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                break;
            // '>' is color 28; striking it fills the empty cells of its column above it.
            case '>':
                bubbles[y, x].ChangeBubbleColor(28);
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                break;
            // '0' is color 12. A match beside it recolors it to breakColor instead of removing it.
            case '0':
                bubbles[y, x].ChangeBubbleColor(12);
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                break;
            // 'z' is color 13, with a collider radius of 15 instead of the 20 given to placed
            // bubbles.
            case 'z':
                bubbles[y, x].ChangeBubbleColor(13);
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                }
                bubbles[y, x].transform.GetComponent<SphereCollider>().radius = 15.0f;
                bubbleNum[bubbles[y, x].bubbleColor]++;
                break;
            // 'u' is color 14 marked random. Beside a placed bubble it becomes a random basic
            // color once and loses the flag.
            case 'u':
                bubbles[y, x].ChangeBubbleColor(14);
                bubbles[y, x].randomFlag = true;
                bubbles[y, x].diamondSprite.spriteName = "block_25_1";
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (!bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(true);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                break;
            // 't' is color 22. A match beside it turns it into a random block from
            // treasureBubblesChar.
            case 't':
                bubbles[y, x].ChangeBubbleColor(22);
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                break;
            // 's' uses the same color 15 as 'w' but also starts a five-shot countdown shown by the
            // num_ sprite. It blasts when the countdown ends.
            case 's':
                bubbles[y, x].ChangeBubbleColor(15);
                bubbles[y, x].timeLimit = 5;
                bubbles[y, x].diamondSprite.spriteName = "num_" + bubbles[y, x].timeLimit;
                bubbles[y, x].diamondSprite.transform.localScale *= 0.6f;
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (!bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(true);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                timeLimitBubbles.Add(bubbles[y, x]);
                break;
            // 'r' is color 23 with a five-shot countdown. At 0 it sets ballUnderMaxFlag and
            // disappears.
            case 'r':
                bubbles[y, x].ChangeBubbleColor(23);
                bubbles[y, x].timeLimit = 5;
                bubbles[y, x].diamondSprite.spriteName = "num_" + bubbles[y,x].timeLimit;
                bubbles[y, x].diamondSprite.transform.localScale *= 0.6f;
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (!bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(true);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                timeLimitBubbles.Add(bubbles[y, x]);
                break;
            // 'q' is color 24 with a five-shot countdown. At 0 it places an obstacle in a free
            // neighbor and starts again at 5.
            case 'q':
                bubbles[y, x].ChangeBubbleColor(24);
                bubbles[y, x].timeLimit = 5;
                bubbles[y, x].diamondSprite.spriteName = "num_" + bubbles[y, x].timeLimit;
                bubbles[y, x].diamondSprite.transform.localScale *= 0.6f;
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (!bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(true);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                timeLimitBubbles.Add(bubbles[y, x]);
                break;
            // 'p' is color 25 with a one-shot countdown and no number marker. After every shot it
            // tries to place a basic bubble in a free neighbor.
            case 'p':
                bubbles[y, x].ChangeBubbleColor(25);
                bubbles[y, x].timeLimit = 1;
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                timeLimitBubbles.Add(bubbles[y, x]);
                break;
            // 'y' is color 14 without the random flag, so beside a placed bubble it takes
            // breakColor.
            case 'y':
                bubbles[y, x].ChangeBubbleColor(14);
                if (!bubbles[y, x].gameObject.activeSelf)
                {
                    bubbles[y, x].gameObject.SetActive(true);
                }
                if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                }
                bubbleNum[bubbles[y, x].bubbleColor]++;
                break;
        }
        // Several cases above hide the marker, so a cell still flagged as a random obstacle gets
        // it back here. SetRandomBubbles depends on this when it converts those cells again.
        if (bubbles[y, x].randomBotherFlag)
        {
            bubbles[y, x].diamondSprite.spriteName = "block_25_1";
            if (!bubbles[y, x].diamondSprite.gameObject.activeSelf)
            {
                bubbles[y, x].diamondSprite.gameObject.SetActive(true);
            }
        }
        // Reset to the Bubble layer because a reused cell may still be on FallBubble from an
        // earlier release.
        bubbles[y, x].gameObject.layer = LayerMask.NameToLayer("Bubble");
    }

    /// <summary>
    /// Fills one cell with a basic color still on the board. At least one of bubbleNum[0] to
    /// bubbleNum[4] must be above 0, or indexing the empty list throws.
    /// </summary>
    private void SetBaseBubble(int x, int y)
    {
        List<int> normalBubbles = new List<int>();
        for (int i = 0; i < normalBubbleNum; i++)
        {
            if (bubbleNum[i] > 0)
            {
                normalBubbles.Add(i);
            }
        }
        bubbles[y, x].ChangeBubbleColor(normalBubbles[UnityEngine.Random.Range(0, normalBubbles.Count)]);
        // Counting it at once lets later picks in the same turn see this color as present.
        bubbleNum[bubbles[y, x].bubbleColor]++;
        if (!bubbles[y, x].gameObject.activeSelf)
        {
            bubbles[y, x].gameObject.SetActive(true);
        }
        if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
        {
            bubbles[y, x].diamondSprite.gameObject.SetActive(false);
        }
        bubbles[y, x].gameObject.layer = LayerMask.NameToLayer("Bubble");
    }

    /// <summary>
    /// Resets the three queue bubbles to their slots and scales and gives the shot and queued
    /// bubbles fresh colors. The refill copy stays hidden until a shot.
    /// </summary>
    public void initNextBubble()
    {
        //座標
        pos = nextBubblePos;
        nextBubble.transform.localPosition = pos;
        nextBubble.sprite.transform.localPosition = Vector3.zero;
        nextBubble.sprite.transform.localEulerAngles = Vector3.zero;
        nextBubble.sprite.transform.localScale = bubbleBase.sprite.transform.localScale;
        nextBubble.transform.localScale = bubbleBase.transform.localScale;
        nextBubble.sprite.transform.localEulerAngles = Vector3.zero;
        //フラグ設定
        nextBubble.releaseFlag = false;
        nextBubble.status = Bubble.Status.Wait;
        
        pos = nextNextBubblePos;
        nextNextBubble.transform.localPosition = pos;
        nextNextBubble.sprite.transform.localPosition = Vector3.zero;
        nextNextBubble.sprite.transform.localEulerAngles = Vector3.zero;
        nextNextBubble.sprite.transform.localScale = bubbleBase.sprite.transform.localScale;
        nextNextBubble.transform.localScale = bubbleBase.transform.localScale;
        nextNextBubble.sprite.transform.localEulerAngles = Vector3.zero;
        //フラグ設定
        nextNextBubble.releaseFlag = false;
        nextNextBubble.status = Bubble.Status.Wait;

        // The refill copy waits at the second slot.
        pos = nextNextBubblePos;
        nextBubbleBuff.transform.localPosition = pos;
        nextBubbleBuff.sprite.transform.localPosition = Vector3.zero;
        nextBubbleBuff.sprite.transform.localEulerAngles = Vector3.zero;
        nextBubbleBuff.sprite.transform.localScale = bubbleBase.sprite.transform.localScale;
        nextBubbleBuff.transform.localScale = bubbleBase.transform.localScale;
        nextBubbleBuff.sprite.transform.localEulerAngles = Vector3.zero;
        //フラグ設定
        nextBubbleBuff.releaseFlag = false;
        nextBubbleBuff.status = Bubble.Status.Wait;

        //色振り分け
        List<int> normalBubbles = new List<int>();
        // Collects basic colors 0 to 4 that are still counted. The two draws are independent, so
        // they may give the same color.
        for (int i = 0; i < normalBubbleNum; i++)
        {
            if (bubbleNum[i] > 0)
            {
                normalBubbles.Add(i);
            }
        }
        nextBubble.ChangeBubbleColor(normalBubbles[UnityEngine.Random.Range(0, normalBubbles.Count)]);
        if (!nextBubble.gameObject.activeSelf)
        {
            nextBubble.gameObject.SetActive(true);
        }
        nextNextBubble.ChangeBubbleColor(normalBubbles[UnityEngine.Random.Range(0, normalBubbles.Count)]);
        if (!nextNextBubble.gameObject.activeSelf)
        {
            nextNextBubble.gameObject.SetActive(true);
        }
        if (nextBubbleBuff.gameObject.activeSelf)
        {
            nextBubbleBuff.gameObject.SetActive(false);
        }

        normalBubbles.Clear();
        normalBubbles = null;
    }

    //パート交換前後にどちらも使用可能であればswap
    private void SwapNextBubble()
    {
        // No swap while a shot is in flight or while a star shot is armed.
        if (bShoot)
        {
            return;
        }
        if (starBubbleFlag)
        {
            return;
        }
        swapFlag = true;
        // Only the color numbers trade places; the objects stay in their slots.
        int buff = 0;
        buff = nextBubble.bubbleColor;
        nextBubble.ChangeBubbleColor(nextNextBubble.bubbleColor);
        nextNextBubble.ChangeBubbleColor(buff);

        //スワップ
        nextBubble.SwapTweenStop();
        nextNextBubble.SwapTweenStop();
        // Each sprite starts at the other slot's offset before SwapTweenStart runs from there.
        nextBubble.sprite.transform.localPosition = nextNextBubblePos - nextBubblePos;
        nextNextBubble.sprite.transform.localPosition = nextBubblePos - nextNextBubblePos;

        for (int i = 0; i < initTutorialCallMethodList.Count; i++)
        {
            initTutorialCallMethodList[i].Send();
        }
        nextBubble.SwapTweenStart(0f, 0f);
        nextNextBubble.SwapTweenStart(0f, 0f);
        archery.StartstockAnimation();
    }

    /// <summary>
    /// Runs on an accepted shot. The refill copy appears at the shot slot, offset to the second
    /// slot, and takes over the queued color; nextNextBubble gets a new color.
    /// </summary>
    private void SupplementNextBubble()
    {
        bool equalColorFlag = false;
        //補完用のボールを表示
        if (!nextBubbleBuff.gameObject.activeSelf)
        {
            nextBubbleBuff.gameObject.SetActive(true);
        }
        nextBubble.SwapTweenStop();
        nextBubbleBuff.SwapTweenStop();
        nextNextBubble.SwapTweenStop();
        //ボールの準備
        nextBubbleBuff.transform.localPosition = nextBubblePos;
        nextBubbleBuff.sprite.transform.localPosition = Vector3.zero;
        nextBubbleBuff.sprite.transform.localEulerAngles = Vector3.zero;
        nextBubbleBuff.sprite.transform.localScale = bubbleBase.sprite.transform.localScale;
        nextBubbleBuff.transform.localScale = bubbleBase.transform.localScale;
        nextBubbleBuff.sprite.transform.localEulerAngles = Vector3.zero;
        //フラグ設定
        nextBubbleBuff.releaseFlag = false;
        nextBubbleBuff.status = Bubble.Status.Wait;
        //色が存在する場合は同じ色にする
        nextBubbleBuff.sprite.transform.localPosition = nextNextBubblePos - nextBubblePos;
        //色振り分け
        List<int> normalBubbles = new List<int>();
        // equalColorFlag records whether nextNextBubble's color is still counted on the board.
        for (int i = 0; i < normalBubbleNum; i++)
        {
            if (bubbleNum[i] > 0)
            {
                normalBubbles.Add(i);
                if(nextNextBubble.bubbleColor == i)
                {
                    equalColorFlag = true;
                }
            }
        }
        // The queued color is kept by default and replaced by a random present color when it is
        // gone. A queued color 3 with bubbleNum[3] == 0 is replaced.
        nextBubbleBuff.ChangeBubbleColor(nextNextBubble.bubbleColor);
        if (!equalColorFlag && normalBubbles.Count > 0)
        {
            nextBubbleBuff.ChangeBubbleColor(normalBubbles[UnityEngine.Random.Range(0, normalBubbles.Count)]);
        }
        // With no basic color left, both keep their old colors instead of throwing.
        if (normalBubbles.Count > 0)
        {
            nextNextBubble.ChangeBubbleColor(normalBubbles[UnityEngine.Random.Range(0, normalBubbles.Count)]);
        }
        nextBubbleBuff.SwapTweenStart(0f, 0f);
        normalBubbles.Clear();
        normalBubbles = null;
    }

    /// <summary>
    /// Called from updateRelease after the recount. It clears bShoot, returns the shot bubble to
    /// its slot and gives it the refill copy's color if still present, otherwise a random present
    /// one. nextNextBubble keeps its color only if that color is still present.
    /// </summary>
    public void SetNextBubble()
    {
        bShoot = false;
        bool equalColorFlag1 = false;
        bool equalColorFlag2 = false;
        // The refill copy is hidden because nextBubble now shows in that slot.
        if (nextBubbleBuff.gameObject.activeSelf)
        {
            nextBubbleBuff.gameObject.SetActive(false);
        }
        nextBubble.SwapTweenStop();
        nextNextBubble.SwapTweenStop();
        //ボールの準備
        nextBubble.transform.localPosition = nextBubblePos;
        nextBubble.sprite.transform.localPosition = Vector3.zero;
        nextBubble.sprite.transform.localEulerAngles = Vector3.zero;
        nextBubble.sprite.transform.localScale = bubbleBase.sprite.transform.localScale;
        nextBubble.transform.localScale = bubbleBase.transform.localScale;
        nextBubble.sprite.transform.localEulerAngles = Vector3.zero;
        //フラグ設定
        nextBubble.releaseFlag = false;
        nextBubble.status = Bubble.Status.Wait;
        //色振り分け
        List<int> normalBubbles = new List<int>();
        for (int i = 0; i < normalBubbleNum; i++)
        {
            if (bubbleNum[i] > 0)
            {
                normalBubbles.Add(i);
                if (nextBubbleBuff.bubbleColor == i)
                {
                    equalColorFlag1 = true;
                }
                if (nextNextBubble.bubbleColor == i)
                {
                    equalColorFlag2 = true;
                }
            }
        }
        if (!equalColorFlag1)
        {
            if (normalBubbles.Count > 0)
            {
                nextBubble.ChangeBubbleColor(normalBubbles[UnityEngine.Random.Range(0, normalBubbles.Count)]);
            }
        }
        else
        {
            nextBubble.ChangeBubbleColor(nextBubbleBuff.bubbleColor);
        }
        if (!equalColorFlag2)
        {
            if (normalBubbles.Count > 0)
            {
                nextNextBubble.ChangeBubbleColor(normalBubbles[UnityEngine.Random.Range(0, normalBubbles.Count)]);
            }
        }
        normalBubbles.Clear();
        normalBubbles = null;
    }

    /// <summary>
    /// Runs at creation and after every release pass, so random cells change every turn. It needs a
    /// present basic color whenever randomBubbles has an active member.
    /// </summary>
    private void SetRandomBubbles()
    {
        List<int> normalBubbles = new List<int>();
        for (int i = 0; i < normalBubbleNum; i++)
        {
            if (bubbleNum[i] > 0)
            {
                normalBubbles.Add(i);
            }
        }
        for (int i = 0; i < randomBubbles.Count; i++)
        {
            if (randomBubbles[i].gameObject.activeSelf)
            {
                randomBubbles[i].ChangeBubbleColor(normalBubbles[UnityEngine.Random.Range(0, normalBubbles.Count)]);
            }
        }
        for (int i = 0; i < randomBotherBubbles.Count; i++)
        {
            if (randomBotherBubbles[i].gameObject.activeSelf)
            {
                // SetOtherBlock finds the cell from the bubble's own indexes. The marker stays
                // because randomBotherFlag remains set.
                SetOtherBlock(randomBotherBubblesChar[UnityEngine.Random.Range(0, randomBotherBubblesChar.Length)], randomBotherBubbles[i].indexX, randomBotherBubbles[i].indexY);
            }
        }
    }

    /// <summary>
    /// Ticks every active, unreleased countdown cell once per placed shot, because only
    /// checkBubbleStart calls it, and acts by color when a count reaches 0.
    /// </summary>
    private void SetTimeLimitBubbles()
    {
        for (int i = 0; i < timeLimitBubbles.Count; i++)
        {
            if (timeLimitBubbles[i].gameObject.activeSelf && !timeLimitBubbles[i].releaseFlag)
            {
                timeLimitBubbles[i].timeLimit--;
                // The number sprite follows the count. A 'p' cell also gets a name, but its marker
                // is hidden.
                timeLimitBubbles[i].diamondSprite.spriteName = "num_" + timeLimitBubbles[i].timeLimit;
                if (timeLimitBubbles[i].timeLimit == 0)
                {
                    //爆弾設定
                    if (timeLimitBubbles[i].bubbleColor == 15)
                    {
                        // The expired cell flags itself and blasts its neighbors. Adding 6 to
                        // countColor pushes the turn past the threshold, so a lone shot gives 1 +
                        // 6 = 7 and, with bubbleReleaseCount 3, the ceiling check follows.
                        timeLimitBubbles[i].releaseFlag = true;
                        checkBomb(timeLimitBubbles[i].indexX, timeLimitBubbles[i].indexY);
                        // Hidden at once, so updateRelease skips this cell and no pop animation
                        // plays for it.
                        if (timeLimitBubbles[i].gameObject.activeSelf)
                        {
                            timeLimitBubbles[i].gameObject.SetActive(false);
                        }
                        countColor += 6;
                    }
                    else if (timeLimitBubbles[i].bubbleColor == 23)
                    {
                        ballUnderMaxFlag = true;
                        if (timeLimitBubbles[i].gameObject.activeSelf)
                        {
                            timeLimitBubbles[i].gameObject.SetActive(false);
                        }
                        playParticle(timeLimitBubbles[i].indexX, timeLimitBubbles[i].indexY);
                    }
                    else if (timeLimitBubbles[i].bubbleColor == 24)
                    {
                        if (checkRandomRotationAndCreateBother(timeLimitBubbles[i].indexX, timeLimitBubbles[i].indexY))
                        {
                            playParticle(timeLimitBubbles[i].indexX, timeLimitBubbles[i].indexY);
                        }
                        // Starts again so it acts five shots later.
                        timeLimitBubbles[i].timeLimit = 5;
                    }
                    else if (timeLimitBubbles[i].bubbleColor == 25)
                    {
                        if (checkRandomRotationAndCreateBase(timeLimitBubbles[i].indexX, timeLimitBubbles[i].indexY))
                        {
                            playParticle(timeLimitBubbles[i].indexX, timeLimitBubbles[i].indexY);
                        }
                        // Starts again at 1, so it acts after every shot.
                        timeLimitBubbles[i].timeLimit = 1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns one basic color still on the board. Like the other pickers, it throws when none of 0
    /// to 4 is counted.
    /// </summary>
    int GetRandomBubbles()
    {
        //色振り分け
        List<int> normalBubbles = new List<int>();
        for (int i = 0; i < normalBubbleNum; i++)
        {
            if (bubbleNum[i] > 0)
            {
                normalBubbles.Add(i);
            }
        }
        return normalBubbles[UnityEngine.Random.Range(0, normalBubbles.Count)];
    }


    // Update is called once per frame
    void Update()
    {
        if (stopFlag)
        {
            return;
        }
        // A pending continueFlag costs one whole frame: the guide is hidden and input and release
        // processing wait.
        if (continueFlag)
        {
            continueFlag = false;
            invisibleRay();
            return;
        }
        //処理順が大事
        if (!stopGearFlag)
        {
            //↓バブルを放つ処理
            Catch();
        }

        // Each aiming frame first returns bubbles marked by the previous updateRay to the Bubble
        // layer, so they can be hit again.
        if (!bShoot)
        {
            if (bTouch || bTouchUp)
            {
                foreach (Bubble b in bubbles)
                {
                    if (b.gameObject.layer == LayerMask.NameToLayer("TargetBubble"))
                    {
                        b.gameObject.layer = LayerMask.NameToLayer("Bubble");
                    }
                }
                updateRay();
            }
        }
        //状態確認用
        //↓ボールを落とす処理
        //↓バブルを放つ前の処理
        updateRelease();
    }

    //レイをこの関数(updateRay)から更新
    private void updateRay()
    {
        // Only walls and ordinary bubbles are cast against; targets, twins, queue bubbles and dots
        // sit on other layers.
        layerMaskWall = (1 << LayerMask.NameToLayer("Wall"));
        layerMaskBubble = (1 << LayerMask.NameToLayer("Bubble"));
        // The cast radius scales with the first dot's world size.
        sphereRadius = rayBubbles[0].transform.lossyScale.x * shootBubbleRadiusCollision;
        isHitWall = false;
        isHitRoof = false;
        isHitBubble = false;
        distance = 0f;
        shootRay.origin = nextBubble.transform.position;
        shootRay.direction = direction;
        // Visible dot radius: a dot stops this far short of a bubble, instead of half a spacing
        // short of a wall.
        rayBubbleScale = bubbleOffsetX * (rayBubbleScaleMax_Min + rayBubbleScaleMin); //見える半径
        // The plain ray gives the straight distance to the first obstacle. With no hit, the point
        // 1000 units out is used instead.
        if (Physics.Raycast(shootRay, out hitRay, 1000f, layerMaskWall | layerMaskBubble))
        {
            distance = Vector3.Distance(nextBubble.transform.localPosition, transform.InverseTransformPoint(hitRay.point));
        }
        else
        {
            distance = Vector3.Distance(nextBubble.transform.localPosition, shootRay.GetPoint(1000f));
        }
        //ここから当たり判定有りのオブジェクトとの距離
        if (Physics.SphereCast(shootRay, sphereRadius, out hitRaySphere, 2f, layerMaskWall | layerMaskBubble))
        {
            // The sphere cast, with a reach of 2, classifies the contact: a collider named Roof,
            // any BoxCollider as a wall, anything else as a bubble.
            if (hitRaySphere.collider.gameObject.name.Equals("Roof"))
            {
                isHitRoof = true;
            }
            else if (hitRaySphere.collider.GetType().ToString().Equals("UnityEngine.BoxCollider"))
            {
                isHitWall = true;
                // Against a wall the dots run half a spacing further.
                distance += rayBubbleOffset / 2f;
            }
            else
            {
                // Marks the hit bubble as target and records which side was hit. Its new
                // TargetBubble layer keeps it out of the later casts of this frame.
                checkHitBubble(ref hitRaySphere);
                isHitBubble = true;
                // The hit is projected onto the aim line: its distance from the shot bubble times
                // the unit direction, added to the shot position.
                hitPos = Vector3.Distance(nextBubble.transform.localPosition, transform.InverseTransformPoint(hitRaySphere.point)) * direction;
                hitPos += nextBubble.transform.localPosition;
                distance = Vector3.Distance(nextBubble.transform.localPosition, hitPos);
            }
        }

        cntRayBubble = 0;
        remainderDistance = 0f;
        // With spacing 30, a wall distance of 100 and no bubble, dot 0 is placed at 60. Dot 1
        // stops because 100 < 90 + 15, which leaves remainderDistance 5 for the next segment.
        for (cntRayBubble = 0; cntRayBubble < rayBubbleTotal; cntRayBubble++)
        {
            calcDistance = rayBubbleOffset * (cntRayBubble + 2);
            //微調整はここ
            if (isHitBubble)
            {
                // Near a bubble the last dot must leave room for its visible radius.
                if (distance < calcDistance + rayBubbleScale)
                {
                    remainderDistance = calcDistance + rayBubbleScale - distance;
                    break;
                }
            }
            else
            {
                if (distance < calcDistance + rayBubbleOffset / 2f)
                {
                    remainderDistance = calcDistance + rayBubbleOffset / 2f - distance;
                    break;
                }
            }
            rayBubbles[cntRayBubble].transform.localPosition = shootRay.GetPoint(calcDistance) + nextBubble.transform.localPosition;
            // Every dot takes the shot bubble's current color.
            rayBubbles[cntRayBubble].ChangeBubbleColor(nextBubble.bubbleColor);
            // Even dots pulse with |sin t| and odd ones with |cos t|, so neighbors alternate. With
            // minimum 0.3 and range 0.2 the scale moves between 0.3 and 0.5 of the template.
            if (cntRayBubble % 2 == 0)
            {
                rayBubbles[cntRayBubble].sprite.transform.localScale = bubbleBase.sprite.transform.localScale * (Mathf.Abs(Mathf.Sin(Time.time))*rayBubbleScaleMax_Min + rayBubbleScaleMin);
            }
            else
            {
                rayBubbles[cntRayBubble].sprite.transform.localScale = bubbleBase.sprite.transform.localScale * (Mathf.Abs(Mathf.Cos(Time.time)) * rayBubbleScaleMax_Min + rayBubbleScaleMin);
            }
            if (!rayBubbles[cntRayBubble].gameObject.activeSelf)
            {
                rayBubbles[cntRayBubble].gameObject.SetActive(true);
            }
        }

        // Only a straight segment that ended on a wall gets a reflected segment. The wall hit,
        // converted by InverseTransformPoint, must also have y plus a third of bubbleOffsetY of at
        // most 290.
        if (!isHitBubble && !isHitRoof)
        { 
            if (isHitWall)
            {
                if (transform.InverseTransformPoint(hitRay.point).y + bubbleOffsetY / 3.0f <= 290.0f)
                {
                    // The reflection mirrors only the x direction.
                    directionReflect = direction;
                    directionReflect.x = -direction.x;
                    shootRayReflection.origin = hitRay.point;
                    shootRayReflection.direction = directionReflect;
                    isHitWall = false;
                    isHitRoof = false;
                    isHitBubble = false;
                    if (Physics.Raycast(shootRayReflection, out hitRayReflection, 1000f, layerMaskWall | layerMaskBubble))
                    {
                        // The reflected segment is measured from the first wall hit.
                        distance = Vector3.Distance(transform.InverseTransformPoint(hitRay.point), transform.InverseTransformPoint(hitRayReflection.point));
                    }
                    else
                    {
                        distance = Vector3.Distance(transform.InverseTransformPoint(hitRay.point), shootRayReflection.GetPoint(1000f));
                    }
                    //ここから当たり判定有りのオブジェクトとの距離
                    if (Physics.SphereCast(shootRayReflection, sphereRadius, out hitRaySphereReflection, 2f, layerMaskWall | layerMaskBubble))
                    {
                        if (hitRaySphereReflection.collider.gameObject.name.Equals("Roof"))
                        {
                            isHitRoof = true;
                        }
                        else if (hitRaySphereReflection.collider.GetType().ToString().Equals("UnityEngine.BoxCollider"))
                        {
                            isHitWall = true;
                            distance += rayBubbleOffset / 2f;
                        }
                        else
                        {
                            checkHitBubble(ref hitRaySphereReflection);
                            isHitBubble = true;
                            // A bubble hit on the reflected segment is projected along the
                            // reflected direction, starting from the wall point.
                            hitPos = Vector3.Distance(transform.InverseTransformPoint(hitRaySphere.point), transform.InverseTransformPoint(hitRaySphereReflection.point)) * shootRayReflection.direction;
                            hitPos += transform.InverseTransformPoint(hitRay.point);
                            distance = Vector3.Distance(transform.InverseTransformPoint(hitRay.point), hitPos);
                        }
                    }

                    // Without the Reflection item the reflected casts still run and can mark a
                    // target bubble, but no dots are drawn past the wall.
                    if (reflectFlag)
                    {
                        cntRayBubbleBuff = cntRayBubble;
                        for (cntRayBubble = cntRayBubble; cntRayBubble < rayBubbleTotal; cntRayBubble++)
                        {
                            // Distances restart at the bounce, shifted by remainderDistance so the
                            // spacing stays even across it.
                            calcDistance = rayBubbleOffset * (cntRayBubble - cntRayBubbleBuff);
                            //微調整はここ
                            if (isHitBubble)
                            {
                                if (distance < calcDistance + rayBubbleScale + remainderDistance)
                                {
                                    remainderDistance = calcDistance + rayBubbleScale + remainderDistance - distance;
                                    break;
                                }
                            }
                            else
                            {
                                if (distance < calcDistance + rayBubbleOffset / 2f + remainderDistance)
                                {
                                    remainderDistance = calcDistance + rayBubbleOffset / 2f + remainderDistance - distance;
                                    break;
                                }
                            }
                            rayBubbles[cntRayBubble].transform.localPosition = shootRayReflection.GetPoint(calcDistance + remainderDistance) + transform.InverseTransformPoint(hitRay.point);
                            rayBubbles[cntRayBubble].ChangeBubbleColor(nextBubble.bubbleColor);
                            if (cntRayBubble % 2 == 0)
                            {
                                rayBubbles[cntRayBubble].sprite.transform.localScale = bubbleBase.sprite.transform.localScale * (Mathf.Abs(Mathf.Sin(Time.time)) * rayBubbleScaleMax_Min + rayBubbleScaleMin);
                            }
                            else
                            {
                                rayBubbles[cntRayBubble].sprite.transform.localScale = bubbleBase.sprite.transform.localScale * (Mathf.Abs(Mathf.Cos(Time.time)) * rayBubbleScaleMax_Min + rayBubbleScaleMin);
                            }
                            if (!rayBubbles[cntRayBubble].gameObject.activeSelf)
                            {
                                rayBubbles[cntRayBubble].gameObject.SetActive(true);
                            }
                        }
                    }

                    //球判定のみでみたときに天井にまだ当たっておらず壁に当たっていた場合、再起的に計算する
                    if (!isHitRoof && !isHitBubble && isHitWall)
                    {
                        // Further bounces are handled recursively while each segment keeps ending
                        // on a wall.
                        recursionSphereRay(hitRayReflection.point, directionReflect, layerMaskBubble | layerMaskWall, hitRaySphereReflection.point);
                    }

                    for (; cntRayBubble < rayBubbleTotal; cntRayBubble++)
                    {
                        if (rayBubbles[cntRayBubble].gameObject.activeSelf)
                        {
                            rayBubbles[cntRayBubble].gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        // Any dot after the last one placed is hidden, which also covers a straight segment that
        // ended on a bubble or the roof.
        for (int i = cntRayBubble; i < rayBubbleTotal; i++)
        {
            if (rayBubbles[i].gameObject.activeSelf)
            {
                rayBubbles[i].gameObject.SetActive(false);
            }
        }
    }

    //再起呼び出しのコリジョン判定
    private void recursionSphereRay(Vector3 origin, Vector2 direction, int layerMask, Vector3 testOriginSphere)
    {
        // Each call mirrors x again and casts from the previous wall hit. With the Reflection item
        // it continues dots from the shared cntRayBubble and remainderDistance. testOriginSphere
        // is the previous sphere-cast point, used to project a bubble hit.
        directionRecursion = direction;
        directionRecursion.x = -direction.x;
        shootRayRecursion.origin = origin;
        shootRayRecursion.direction = directionRecursion;
        isHitWall = false;
        isHitRoof = false;
        isHitBubble = false;
        if (Physics.Raycast(shootRayRecursion, out hitRayRecursion, 1000f, layerMask))
        {
            distance = Vector3.Distance(transform.InverseTransformPoint(origin), transform.InverseTransformPoint(hitRayRecursion.point));
        }
        else
        {
            distance = Vector3.Distance(transform.InverseTransformPoint(origin), shootRayRecursion.GetPoint(1000f));
        }
        //ここから当たり判定有りのオブジェクトとの距離
        if (Physics.SphereCast(shootRayRecursion, sphereRadius, out hitRaySphereRecursion, 2f, layerMask))
        {
            if (hitRaySphereRecursion.collider.gameObject.name.Equals("Roof"))
            {
                isHitRoof = true;
            }
            else if (hitRaySphereRecursion.collider.GetType().ToString().Equals("UnityEngine.BoxCollider"))
            {
                isHitWall = true;
                distance += rayBubbleOffset / 2f;
            }
            else
            {
                checkHitBubble(ref hitRaySphereRecursion);
                isHitBubble = true;
                hitPos = Vector3.Distance(transform.InverseTransformPoint(testOriginSphere), transform.InverseTransformPoint(hitRaySphereRecursion.point)) * shootRayRecursion.direction;
                hitPos += transform.InverseTransformPoint(origin);
                distance = Vector3.Distance(transform.InverseTransformPoint(origin), hitPos);
            }
        }

        if (reflectFlag)
        {
            cntRayBubbleBuff = cntRayBubble;
            for (cntRayBubble = cntRayBubble; cntRayBubble < rayBubbleTotal; cntRayBubble++)
            {
                calcDistance = rayBubbleOffset * (cntRayBubble - cntRayBubbleBuff);
                //微調整はここ
                if (isHitBubble)
                {
                    if (distance < calcDistance + rayBubbleScale + remainderDistance)
                    {
                        remainderDistance = calcDistance + rayBubbleScale + remainderDistance - distance;
                        break;
                    }
                }
                else
                {
                    if (distance < calcDistance + rayBubbleOffset / 2f + remainderDistance)
                    {
                        remainderDistance = calcDistance + rayBubbleOffset / 2f + remainderDistance - distance;
                        break;
                    }
                }
                rayBubbles[cntRayBubble].transform.localPosition = shootRayRecursion.GetPoint(calcDistance+remainderDistance) + transform.InverseTransformPoint(origin);
                rayBubbles[cntRayBubble].ChangeBubbleColor(nextBubble.bubbleColor);
                if (cntRayBubble % 2 == 0)
                {
                    rayBubbles[cntRayBubble].sprite.transform.localScale = bubbleBase.sprite.transform.localScale * (Mathf.Abs(Mathf.Sin(Time.time)) * rayBubbleScaleMax_Min + rayBubbleScaleMin);
                }
                else
                {
                    rayBubbles[cntRayBubble].sprite.transform.localScale = bubbleBase.sprite.transform.localScale * (Mathf.Abs(Mathf.Cos(Time.time)) * rayBubbleScaleMax_Min + rayBubbleScaleMin);
                }
                if (!rayBubbles[cntRayBubble].gameObject.activeSelf)
                {
                    rayBubbles[cntRayBubble].gameObject.SetActive(true);
                }
            }
        }

        //球判定のみでみたときに天井にまだ当たっておらず壁に当たっていた場合、再起的に計算する
        if (!isHitRoof && !isHitBubble && isHitWall)
        {
            // Recursion stops when a segment reaches a bubble or the roof, or when the converted
            // wall hit plus a third of a row lies above 290.
            if (transform.InverseTransformPoint(hitRayRecursion.point).y + bubbleOffsetY / 3.0f <= 290.0f)
            {
                recursionSphereRay(hitRayRecursion.point, directionRecursion, layerMask, hitRaySphereRecursion.point);
            }
        }
    }

    private void invisibleRay()
    {
        // Hides all dots. It runs when an aim is cancelled, after a shot and on continueFlag
        // frames.
        for (int i = 0; i < rayBubbleTotal; i++)
        {
            if (rayBubbles[i].gameObject.activeSelf)
            {
                rayBubbles[i].gameObject.SetActive(false);
            }
        }
    }

    private void checkHitBubble(ref RaycastHit hitRay)
    {
        // The cast mask only allows walls and the Bubble layer, and roof and box colliders were
        // handled before, so this collider is treated as a grid bubble.
        Bubble hitBubble = hitRay.collider.gameObject.GetComponent<Bubble>();
        hitBubble.gameObject.layer = LayerMask.NameToLayer("TargetBubble");
        //左右判定
        Vector3 hitWorld = transform.InverseTransformPoint(hitRay.point);
        // isRight is set when the hit point's converted x is greater than the bubble's x.
        if (hitWorld.x > hitBubble.transform.localPosition.x)
        {
            hitBubble.isRight = true;
        }
        else
        {
            hitBubble.isRight = false;
        }
        hitWorld = transform.InverseTransformPoint(hitRay.point);
        // isSameLine is set when the hit point lies above a line a quarter row below the center.
        // With bubbleOffsetY 36, that line is 9 units below it.
        if (hitWorld.y > hitBubble.transform.localPosition.y - bubbleOffsetY / 4.0f)
        {
            hitBubble.isSameLine = true;
        }
        else
        {
            hitBubble.isSameLine = false;
        }
    }

    private void Catch()
    {
        // Touch state is rebuilt every frame, so aiming and release last only as long as the touch
        // reports them.
        bTouchUp = false;
        bTouch = false;
        touchPos = Vector3.zero;
        if (!bShoot)
        {
            if (Input.touchCount > 0)
            {
                //touchだと安定して動かなかったので。。。
                touch = Input.GetTouch(0);
                // Only the first touch counts. Canceled sets nothing, so a cancelled touch neither
                // aims nor shoots.
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                    case TouchPhase.Moved:
                    case TouchPhase.Stationary:
                        bTouch = true;
                        touchPos = touch.position;
                        break;
                    case TouchPhase.Ended:
                        bTouchUp = true;
                        touchPos = touch.position;
                        break;
                }
            }
            if (bTouchUp)
            {
                // bShoot is set before the checks and cleared again if the shot is rejected.
                bShoot = true;
                touchWorld = Camera.main.ScreenToWorldPoint(touchPos);
                direction = new Vector2(touchWorld.x - nextBubble.transform.position.x,
                    touchWorld.y - nextBubble.transform.position.y).normalized;
                // atan2 is negative for downward aims, so they fall under the lower limit and are
                // rejected like near-horizontal ones.
                angle = Mathf.Atan2(direction.y, direction.x);
                // A release whose converted y is above 320 is rejected as well.
                if (angle <= Mathf.PI * unforgiveAngle || angle >= Mathf.PI * (1 - unforgiveAngle) || transform.InverseTransformPoint(touchWorld).y > 320f)
                {
                    this.bTouch = false;
                    this.bTouchUp = false;
                    bShoot = false;
                    invisibleRay();
                }
                else
                {
                    //次のボールを使うためのセット
                    nextBubble.SwapTweenStop();
                    nextNextBubble.SwapTweenStop();
                    angleArchery = angle;
                    // The speed is split into x and y parts along the unit direction.
                    nextBubble.posMoveX = bubbleSpeed * direction.x;
                    nextBubble.posMoveY = bubbleSpeed * direction.y;
                    nextBubble.transform.localPosition = nextBubblePos;
                    nextBubble.status = Bubble.Status.Shot;
                    // A Rigidbody without gravity is added to the shot for its flight.
                    nextBubble.gameObject.AddComponent<Rigidbody>();
                    nextBubble.gameObject.GetComponent<Rigidbody>().useGravity = false;
                    // Targets are reset and the guide is computed once more, so the final aim
                    // marks its target bubble and side before the dots are hidden.
                    foreach (Bubble b in bubbles)
                    {
                        if (b.gameObject.layer == LayerMask.NameToLayer("TargetBubble"))
                        {
                            b.gameObject.layer = LayerMask.NameToLayer("Bubble");
                        }
                    }
                    updateRay();
                    invisibleRay();

                    // The refill copy must take the queued color now; SetNextBubble later copies
                    // it into nextBubble.
                    SupplementNextBubble();
                    archery.StartAnimation();
                    archery.StartstockAnimation();

                    for (int i = 0; i < shootSuccessCallMethodList.Count; i++)
                    {
                        shootSuccessCallMethodList[i].Send();
                    }
                }
            }
            else if (bTouch)
            {
                //サークルの更新
                touchWorld = Camera.main.ScreenToWorldPoint(touchPos);
                //現在地と選択位置の向きを取得
                direction = new Vector2(touchWorld.x - nextBubble.transform.position.x,
                    touchWorld.y - nextBubble.transform.position.y).normalized;
                angle = Mathf.Atan2(direction.y, direction.x);
                // While the touch is held, an aim outside the range hides the guide and resets
                // angle, but angleArchery keeps the last valid value.
                if (angle <= Mathf.PI * unforgiveAngle || angle >= Mathf.PI * (1 - unforgiveAngle))
                {
                    bTouch = false;
                    bTouchUp = false;
                    angle = Mathf.PI / 2.0f;
                    invisibleRay();
                }
                else
                {
                    angleArchery = angle;
                }
            }
        }
    }

    private void updateRelease()
    {
        //解放するバブル検索
        if (releaseCheckFlag)
        {
            // Counts are rebuilt from the grid, so the next color choices reflect what the release
            // passes changed.
            for (int i = 0; i < spriteNames.Count; i++)
            {
                bubbleNum[i] = 0;
            }
            diamondCheckNum = 0;
            for (int y = 0; y < bubbleTotalY; y++)
            {
                for (int x = 0; x < bubbleTotalX; x++)
                {
                    //バブルがアクティブなら
                    if (bubbles[y, x].gameObject.activeSelf)
                    {
                        //解放フラグの判定
                        if (bubbles[y, x].releaseFlag)
                        {
                            // The flag is cleared before acting, so this cell is not processed
                            // again on a later frame.
                            bubbles[y, x].releaseFlag = false;
                            // A released random cell stops being converted again each turn.
                            if (bubbles[y, x].randomBotherFlag)
                            {
                                randomBotherBubbles.Remove(bubbles[y, x]);
                                bubbles[y, x].randomBotherFlag = false;
                            }
                            else if (bubbles[y, x].randomBaseFlag)
                            {
                                randomBubbles.Remove(bubbles[y, x]);
                                bubbles[y, x].randomBaseFlag = false;
                            }
                            // Normal pops with a particle, Fall drops, Stone loses one hit,
                            // Colorful takes breakColor and stays, and ColorfulFall recolors and
                            // then drops.
                            switch (bubbles[y, x].releaseType)
                            {
                                case Bubble.Release.Normal:
                                    releaseBubbleOne(x, y);
                                    break;
                                case Bubble.Release.Fall:
                                    releaseBubbleCeilingOne(x, y);
                                    break;
                                case Bubble.Release.Stone:
                                    stoneBreakOne(x, y);
                                    break;
                                case Bubble.Release.Colorful:
                                    colofulBreakOne(x, y);
                                    break;
                                case Bubble.Release.ColorfulFall:
                                    colofulBreakOne(x, y);
                                    releaseBubbleCeilingOne(x, y);
                                    break;
                            }

                        }
                        // Checked again because the release above may have hidden the cell.
                        if (bubbles[y, x].gameObject.activeSelf)
                        {
                            if (bubbles[y, x].diamondFlag)
                            {
                                diamondCheckNum++;
                            }
                            bubbleNum[bubbles[y, x].bubbleColor]++;
                            // Stone colors 7 to 11 also count toward their basic color, as in
                            // CreateBubbles.
                            if (bubbles[y, x].bubbleColor >= colorStoneIndex && bubbles[y, x].bubbleColor < colorStoneIndex + normalBubbleNum)
                            {
                                bubbleNum[bubbles[y, x].bubbleColor - colorStoneIndex]++;
                            }
                        }
                    }
                }
            }
            // diamondNum is only ever lowered here.
            if (diamondCheckNum < diamondNum)
            {
                diamondNum = diamondCheckNum;
            }
            //次のボールを作り直す
            SetNextBubble();
            SetRandomBubbles();
            releaseCheckFlag = false;
            for (int i = 0; i < initTutorialCallMethodList.Count; i++)
            {
                initTutorialCallMethodList[i].Send();
            }
        }

        // Counted down once per call; the diamond callbacks run on the call that reaches 0.
        if(notExplosionTime > 0)
        {
            notExplosionTime--;
            if(notExplosionTime == 0)
            {
                for (int i = 0; i < diamondEndCallMethodList.Count; i++)
                    {
                        diamondEndCallMethodList[i].Send();
                    }
            }
        }
    }

    //コリジョン当たったボールから相対的に一番近い位置に補正
    public void correctBubble(int x, int y, bool bSameLine, bool bRight)
    {
        // x and y are the struck grid bubble; bSameLine and bRight say where on it the shot
        // landed. The struck color's effect runs first, then a free cell is chosen and filled.
        bBothSideUse = true;
        bInfection = false;
        bGrowth = false;
        if (x >= 0 && x <= bubbleTotalX - 1 && y >= 0 && y <= bubbleTotalY - 1)
        {
            if (bubbles[y, x].bubbleColor == 20)
            {
                bInfection = true;
            }
            else if (bubbles[y, x].bubbleColor == 21)
            {
                bGrowth = true;
                collBubbleX = x;
                collBubbleY = y;
            }
            else if (bubbles[y, x].bubbleColor == 26)
            {
                ballUnderMaxFlag = true;
                playParticle(x, y);
            }
            else if (bubbles[y, x].bubbleColor == 27)
            {
                checkWidthCreate(y);
            }
            else if (bubbles[y, x].bubbleColor == 28)
            {
                // The column fill starts one row above the struck bubble.
                checkHeightCreate(x, y - 1);
            }
        }

        //同じ行か
        if (bSameLine)
        {
            // A landing in the same row takes the free neighbor on the hit side. Struck (4,2) hit
            // on the right with (5,2) empty gives (5,2).
            if (bRight)
            {
                if (x < bubbleTotalX - 1 && !bubbles[y, x + 1].gameObject.activeSelf)
                {
                    x = x + 1;
                    bBothSideUse = false;
                }
            }
            else
            {
                if (x > 0 && !bubbles[y, x - 1].gameObject.activeSelf)
                {
                    x = x - 1;
                    bBothSideUse = false;
                }
            }
        }

        // Otherwise the shot goes to the row below, and the column depends on row parity because
        // odd rows are shifted right.
        if (bBothSideUse)
        {
            //通常
            if (x > bubbleTotalX - 1) return;
            // When the struck bubble is in the last row, nothing is placed; the stage is flagged
            // and a release pass is requested.
            if (y >= bubbleTotalY - 1)
            {
                ballUnderMaxFlag = true;
                releaseCheckFlag = true;
                notExplosionTime = 2;
                return;
            }
            // Below an even row the lower-left cell is x - 1 and the lower-right x; below an odd
            // row they are x and x + 1. Struck (3,2) hit on the right gives (3,3), and struck
            // (3,3) hit on the right gives (4,4).
            y = y + 1;
            if (y % 2 == 0)
            {
                if (bRight)
                {
                    if (x < bubbleTotalX - 1)
                    {
                        x++;
                    }
                }
            }
            else
            {
                if (!bRight)
                {
                    if (x > 0)
                    {
                        x--;
                    }
                }
            }

            // If that cell is taken, the other lower neighbor is used.
            if (bubbles[y, x].gameObject.activeSelf)
            {
                if (bRight)
                {
                    if (x > 0)
                    {
                        x--;
                    }
                }
                else
                {
                    if (x < bubbleTotalX - 1)
                    {
                        x++;
                    }
                }
            }
        }

        // The position is recomputed from the indexes, so the shot snaps exactly onto the grid.
        pos = Vector3.zero;
        pos.x = bubbleBase.transform.localPosition.x + (bubbleOffsetX * x) + ((bubbleOffsetX / 2.0f) * (y % 2));
        pos.y = bubbleBase.transform.localPosition.y - (bubbleOffsetY * y);
        pos.z = 0.0f;
        bubbles[y, x].transform.localPosition = pos;
        bubbles[y, x].transform.localScale = bubbleBase.transform.localScale;
        bubbles[y, x].sprite.transform.localPosition = Vector3.zero;
        bubbles[y, x].sprite.transform.localEulerAngles = Vector3.zero;
        bubbles[y, x].sprite.transform.localScale = bubbleBase.sprite.transform.localScale;
        //フラグ設定
        bubbles[y, x].releaseFlag = false;
        bubbles[y, x].releaseType = Bubble.Release.Normal;
        bubbles[y, x].status = Bubble.Status.Wait;
        bubbles[y, x].indexX = x;
        bubbles[y, x].indexY = y;
        bubbles[y, x].diamondFlag = false;
        bubbles[y, x].transform.GetComponent<SphereCollider>().isTrigger = false;
        // Placed bubbles get collider radius 20 whatever the cell held before.
        bubbles[y, x].transform.GetComponent<SphereCollider>().radius = 20f;
        // After striking a color-20 bubble the placed bubble turns color 20 as well.
        if (!bInfection)
        {
            bubbles[y, x].ChangeBubbleColor(nextBubble.bubbleColor);
        }
        else
        {
            bubbles[y, x].ChangeBubbleColor(20);
        }
        fallBubbles[y, x].soundFlag = true;
        if (!bubbles[y, x].gameObject.activeSelf)
        {
            bubbles[y, x].gameObject.SetActive(true);
        }
        if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
        {
            bubbles[y, x].diamondSprite.gameObject.SetActive(false);
        }
        if (fallBubbles[y, x].gameObject.activeSelf)
        {
            fallBubbles[y, x].gameObject.SetActive(false);
        }
        bubbles[y, x].gameObject.layer = LayerMask.NameToLayer("Bubble");
        // Growth runs before the match search, and grown cells are marked as checked so they stay
        // out of this turn's group.
        if (bGrowth)
        {
            checkGrowthBubble(bSameLine, bRight);
        }
        checkBubbleStart(x, y);
    }

    //テスト用リリースチェック
    public void checkBubbleStart(int x, int y)
    {
        // countColor starts at 1 for the placed bubble, and checkBubble adds one per connected
        // match.
        countColor = 1;
        //リリースする色を決める
        breakColor = bubbles[y, x].bubbleColor;
        bubbles[y, x].checkFlag = true;
        bubbles[y, x].sameColorFlag = true;
        // A color-20 placement skips the search, so countColor stays 1 unless a countdown blast
        // adds to it.
        if (!bInfection)
        {
            checkBubble(x, y, bubbles[y, x].bubbleColor);
        }
        // The order matters. releaseBubble flags the group and its neighbors' effects,
        // checkBubbleColorful recolors adjacent color-14 cells, and the countdown tick may add a
        // blast before the threshold decides on the ceiling check.
        releaseBubble();
        checkBubbleColorful(x, y);
        SetTimeLimitBubbles();
        if (countColor >= bubbleReleaseCount)
        {
            CheckCeilingStart();
        }
        //点数が足りていない、もしくはダイヤ落下で終わらなかった場合
        if (y >= bubbleTotalY - 1 && !bubbles[y, x].releaseFlag)
        {
            // A placement in the last row that did not release itself flags the stage.
            ballUnderMaxFlag = true;
        }
        // The actual removals happen later, when updateRelease sees this flag.
        releaseCheckFlag = true;
        notExplosionTime = 2;
    }

    public void CheckCeilingStart()
    {
        // Flags everything no longer connected to row 0 or a stone, then notifies the listeners.
        checkCeilingAll();
        for (int i = 0; i < collectFinishCallMethodList.Count; i++)
        {
            collectFinishCallMethodList[i].Send();
        }
    }

    //色が揃っているか判定
    private void checkBubble(int x, int y, int color)
    {
        //左右を参照
        checkBubbleState(x - 1, y, color);
        // These two calls cover the row neighbors. The four vertical neighbors below depend on row
        // parity because odd rows are shifted right.
        checkBubbleState(x + 1, y, color);
        //列ごとに参照箇所変更、磁石で近い場所から参照、右から(奇数)
        if (y % 2 == 0)
        {
            //左から参照
            checkBubbleState(x - 1, y - 1, color);
            checkBubbleState(x - 1, y + 1, color);
            checkBubbleState(x, y - 1, color);
            checkBubbleState(x, y + 1, color);
        }
        else
        {
            //右から参照
            checkBubbleState(x, y - 1, color);
            checkBubbleState(x, y + 1, color);
            checkBubbleState(x + 1, y - 1, color);
            checkBubbleState(x + 1, y + 1, color);
        }
    }

    /// <summary>
    /// Recursive flood-fill step. checkFlag is set before the color test, so each cell is tested
    /// once per search. Color 16 joins a group of any color, and the recursion goes one level
    /// deeper per member.
    /// </summary>
    public void checkBubbleState(int x, int y, int color)
    {
        if (x < 0 || x > bubbleTotalX - 1 || y < 0 || y > bubbleTotalY - 1)
        {
            return;
        }
        if (!bubbles[y, x].checkFlag)
        {
            bubbles[y, x].checkFlag = true;
            if (bubbles[y, x].bubbleColor == color || bubbles[y, x].bubbleColor == 16)
            {
                // Hidden cells and cells already released this turn do not count.
                if (bubbles[y, x].gameObject.activeSelf && !bubbles[y, x].releaseFlag)
                {
                    bubbles[y, x].sameColorFlag = true;
                    countColor++;
                    checkBubble(x, y, color);
                }
            }
        }
    }

    /// <summary>
    /// Below the threshold it only clears the search flags for the next search.
    /// </summary>
    public void releaseBubble()
    {
        //色が規定数以上揃っていた時、まとめて消す処理へ
        if (countColor >= bubbleReleaseCount)
        {
            for (int y = 0; y < bubbleTotalY; y++)
            {
                for (int x = 0; x < bubbleTotalX; x++)
                {
                    // Each group member is flagged Normal and its neighbors are checked for stones
                    // and effects. Moving it to FallBubble keeps it out of the aiming casts.
                    if (bubbles[y, x].sameColorFlag)
                    {
                        bubbles[y, x].releaseFlag = true;
                        bubbles[y, x].releaseType = Bubble.Release.Normal;
                        checkBreak(x, y);
                        bubbles[y, x].gameObject.layer = LayerMask.NameToLayer("FallBubble");
                    }
                    // Both flags are cleared on every cell so the ceiling search can reuse them.
                    bubbles[y, x].sameColorFlag = false;
                    bubbles[y, x].checkFlag = false;
                }
            }
        }
        else
        {
            //次の捜査のためのリセット
            for (int y = 0; y < bubbleTotalY; y++)
            {
                for (int x = 0; x < bubbleTotalX; x++)
                {
                    bubbles[y, x].sameColorFlag = false;
                    bubbles[y, x].checkFlag = false;
                }
            }
        }
    }

    /// <summary>
    /// Pops one grid cell for 10 points. It hides the cell and shows its twin at the same spot with
    /// z = 1 + y and the same color before playing the particle.
    /// </summary>
    public void releaseBubbleOne(int x, int y)
    {
        addScore(10);
        pos = Vector3.zero;
        pos.x = bubbles[y, x].transform.localPosition.x;
        pos.y = bubbles[y, x].transform.localPosition.y;
        pos.z = 1 + y;
        bubbles[y, x].gameObject.layer = LayerMask.NameToLayer("FallBubble");
        if (bubbles[y, x].gameObject.activeSelf)
        {
            bubbles[y, x].gameObject.SetActive(false);
        }
        fallBubbles[y, x].transform.localPosition = pos;
        fallBubbles[y, x].ChangeBubbleColor(bubbles[y, x].bubbleColor);
        fallBubbles[y, x].soundFlag = true;
        playParticle(x, y);
        if (!fallBubbles[y, x].gameObject.activeSelf)
        {
            fallBubbles[y, x].gameObject.SetActive(true);
        }
        // A diamond falls with FallTweenStart and lowers diamondNum; other bubbles play the
        // release tween.
        if (bubbles[y, x].diamondFlag)
        {
            //ダイヤならば表示後に落ちてくる。点数になるのは終了後
            if (!fallBubbles[y, x].diamondSprite.gameObject.activeSelf)
            {
                fallBubbles[y, x].diamondSprite.gameObject.SetActive(true);
            }
            diamondNum--;
            fallBubbles[y, x].FallTweenStart();
        }
        else
        {
            if (fallBubbles[y, x].diamondSprite.gameObject.activeSelf)
            {
                fallBubbles[y, x].diamondSprite.gameObject.SetActive(false);
            }
            fallBubbles[y, x].ReleaseTweenStart();
        }
    }

    /// <summary>
    /// Marks with sameColorFlag every bubble still hanging from row 0 or a stone, and
    /// releaseBubbleCeiling then drops the rest. It depends on releaseBubble having cleared both
    /// search flags first.
    /// </summary>
    public void checkCeilingAll()
    {
        for (int x = 0; x < bubbleTotalX; x++)
        {
            // Row 0 cells are marked as kept even when empty or released, because
            // releaseBubbleCeiling only drops active cells.
            bubbles[0, x].checkFlag = true;
            bubbles[0, x].sameColorFlag = true;
            if (bubbles[0, x].gameObject.activeSelf
                && !bubbles[0, x].releaseFlag)
            {
                checkCeiling(x, 0);
            }
        }
        //天井に石階層を持った場合の処理
        for (int i = 0; i < stoneBubbles.Count; i++)
        {
            // Stones seed the search even when flagged this turn. A stone on its last hit was
            // already removed from the list by checkBubbleBreak.
            stoneBubbles[i].checkFlag = true;
            stoneBubbles[i].sameColorFlag = true;
            if (stoneBubbles[i].gameObject.activeSelf)
            {
                checkCeiling(stoneBubbles[i].indexX, stoneBubbles[i].indexY);
            }
        }

        releaseBubbleCeiling();
    }

    /// <summary>
    /// Every active unmarked bubble is dropped. One already recoloring becomes ColorfulFall, and
    /// other released ones keep their type.
    /// </summary>
    public void releaseBubbleCeiling()
    {
        for (int y = 0; y < bubbleTotalY; y++)
        {
            for (int x = 0; x < bubbleTotalX; x++)
            {
                if (!bubbles[y, x].sameColorFlag && bubbles[y, x].gameObject.activeSelf)
                {
                    if (!bubbles[y, x].releaseFlag)
                    {
                        bubbles[y, x].releaseFlag = true;
                        bubbles[y, x].releaseType = Bubble.Release.Fall;
                    }
                    else if (bubbles[y, x].releaseType == Bubble.Release.Colorful)
                    {
                        bubbles[y, x].releaseType = Bubble.Release.ColorfulFall;
                    }
                    bubbles[y, x].gameObject.layer = LayerMask.NameToLayer("FallBubble");
                }
                bubbles[y, x].sameColorFlag = false;
                bubbles[y, x].checkFlag = false;
                // breakCheckFlag is cleared only here. checkBreak runs only when countColor has
                // reached the threshold, and countColor does not drop before the ceiling test, so
                // this pass follows every checkBreak run.
                bubbles[y, x].breakCheckFlag = false;
            }
        }
    }

    /// <summary>
    /// Drops one cell: it hides the cell, shows its twin with z = 1 + y, keeps the diamond on the
    /// twin with diamondNum lowered, and awards 30 points.
    /// </summary>
    public void releaseBubbleCeilingOne(int x, int y)
    {
        pos = Vector3.zero;
        pos.x = bubbles[y, x].transform.localPosition.x;
        pos.y = bubbles[y, x].transform.localPosition.y;
        pos.z = 1 + y;
        if (bubbles[y, x].gameObject.activeSelf)
        {
            bubbles[y, x].gameObject.SetActive(false);
        }
        fallBubbles[y, x].transform.localPosition = pos;
        if (!fallBubbles[y, x].gameObject.activeSelf)
        {
            fallBubbles[y, x].gameObject.SetActive(true);
        }
        //色を取得
        fallBubbles[y, x].ChangeBubbleColor(bubbles[y, x].bubbleColor);
        fallBubbles[y, x].soundFlag = true;
        if (bubbles[y, x].diamondFlag)
        {
            if (!fallBubbles[y, x].diamondSprite.gameObject.activeSelf)
            {
                fallBubbles[y, x].diamondSprite.gameObject.SetActive(true);
            }
            diamondNum--;
        }
        else
        {
            if (fallBubbles[y, x].diamondSprite.gameObject.activeSelf)
            {
                fallBubbles[y, x].diamondSprite.gameObject.SetActive(false);
            }
        }
        addScore(30);
        fallBubbles[y, x].FallTweenStart();
    }

    /// <summary>
    /// Plays cell (x, y)'s particle with the material for the grid bubble's color, at the twin's
    /// current sprite position. In a 10-wide grid, cell (3,2) uses particle 23.
    /// </summary>
    public void playParticle(int x, int y)
    {
        if (bubbleAttributeList[bubbles[y, x].type].particleMaterialList.Count > 0)
        {
            particleList[y * bubbleTotalX + x].GetComponent<Renderer>().material =
                bubbleAttributeList[fallBubbles[y, x].type].particleMaterialList[bubbles[y, x].bubbleColor];
            pos = fallBubbles[y, x].sprite.transform.localPosition + fallBubbles[y, x].transform.localPosition ;
            pos.z = particleBase.transform.localPosition.z;
            particleList[y * bubbleTotalX + x].transform.localPosition = pos;
            particleList[y * bubbleTotalX + x].transform.localScale = particleBase.transform.localScale;
            particleList[y * bubbleTotalX + x].Play();
            if (!particleList[y * bubbleTotalX + x].gameObject.activeSelf)
            {
                particleList[y * bubbleTotalX + x].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Plays the star material at the shot bubble's current sprite position.
    /// </summary>
    public void playParticleNextBubble()
    {
        nextParticle.GetComponent<Renderer>().material = starBubbleParticleMaterial;
        nextParticle.transform.localPosition = nextBubble.sprite.transform.localPosition + nextBubble.transform.localPosition;
        nextParticle.transform.localScale = particleBase.transform.localScale;
        nextParticle.Play();
        if (!nextParticle.gameObject.activeSelf)
        {
            nextParticle.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Plays one particle, one fall tween and one release tween far off screen at x = -2000 with
    /// sound off, using cell (0,0) and the last two cells of the bottom row.
    /// </summary>
    public void initPlayParticle()
    {
        int x, y;
        x = y = 0;
        if (bubbleAttributeList[bubbles[y, x].type].particleMaterialList.Count > 0)
        {
            particleList[y * bubbleTotalX + x].GetComponent<Renderer>().material =
                bubbleAttributeList[fallBubbles[y, x].type].particleMaterialList[fallBubbles[y, x].bubbleColor];
            particleList[y * bubbleTotalX + x].transform.localPosition = Vector3.right * -2000f;
            particleList[y * bubbleTotalX + x].transform.localScale = particleBase.transform.localScale;
            particleList[y * bubbleTotalX + x].Play();
            if (!particleList[y * bubbleTotalX + x].gameObject.activeSelf)
            {
                particleList[y * bubbleTotalX + x].gameObject.SetActive(true);
            }
        }
        x = bubbleTotalX - 1;
        y = bubbleTotalY - 1;
        pos = Vector3.zero;
        pos.x = bubbles[y, x].transform.localPosition.x;
        pos.y = bubbles[y, x].transform.localPosition.y;
        pos.z = 1 + y;
        fallBubbles[y, x].transform.localPosition = Vector3.right * -2000f;
        fallBubbles[y, x].soundFlag = false;
        playParticle(x, y);
        if (!fallBubbles[y, x].gameObject.activeSelf)
        {
            fallBubbles[y, x].gameObject.SetActive(true);
        }
        fallBubbles[y,x].FallTweenStart();
        //ダイヤの表示用
        x--;
        pos = Vector3.zero;
        pos.x = bubbles[y, x].transform.localPosition.x;
        pos.y = bubbles[y, x].transform.localPosition.y;
        pos.z = 1 + y;
        fallBubbles[y, x].transform.localPosition = Vector3.right * -2000f;
        fallBubbles[y, x].soundFlag = false;
        if (!fallBubbles[y, x].gameObject.activeSelf)
        {
            fallBubbles[y, x].gameObject.SetActive(true);
        }
        fallBubbles[y, x].ReleaseTweenStart();
    }

    //天井を探す、バブル検索
    private void checkCeiling(int x, int y)
    {
        // The same six-neighbor walk as checkBubble, but it follows any active bubble regardless
        // of color.
        checkCeilingState(x - 1, y);
        checkCeilingState(x + 1, y);
        //列ごとに参照箇所変更、磁石で近い場所から参照、右から(奇数)
        if (y % 2 == 0)
        {
            checkCeilingState(x - 1, y - 1);
            checkCeilingState(x - 1, y + 1);
            checkCeilingState(x, y - 1);
            checkCeilingState(x, y + 1);
        }
        else
        {
            //右から参照
            checkCeilingState(x, y - 1);
            checkCeilingState(x, y + 1);
            checkCeilingState(x + 1, y - 1);
            checkCeilingState(x + 1, y + 1);
        }
    }

    /// <summary>
    /// Released cells break the chain except Colorful ones, which stay on the board after
    /// recoloring.
    /// </summary>
    private void checkCeilingState(int x, int y)
    {
        if (x < 0 || x > bubbleTotalX - 1 || y < 0 || y > bubbleTotalY - 1)
        {
            return;
        }
        if (!bubbles[y, x].checkFlag)
        {
            bubbles[y, x].checkFlag = true;
            if (bubbles[y, x].gameObject.activeSelf)
            {
                if (!bubbles[y, x].releaseFlag
                        || bubbles[y, x].releaseType == Bubble.Release.Colorful)
                {
                    bubbles[y, x].sameColorFlag = true;
                    checkCeiling(x, y);
                }
            }
        }
    }

    /// <summary>
    /// Applies checkBubbleBreak to the six neighbors of one released group member.
    /// </summary>
    private void checkBreak(int x, int y)
    {
        checkBubbleBreak(x - 1, y);
        checkBubbleBreak(x + 1, y);
        if (y % 2 == 0)
        {
            //左から参照
            checkBubbleBreak(x - 1, y - 1);
            checkBubbleBreak(x - 1, y + 1);
            checkBubbleBreak(x, y - 1);
            checkBubbleBreak(x, y + 1);
        }
        else
        {
            //右から参照
            checkBubbleBreak(x, y - 1);
            checkBubbleBreak(x, y + 1);
            checkBubbleBreak(x + 1, y - 1);
            checkBubbleBreak(x + 1, y + 1);
        }
    }

    //バブル壊れるか確認
    private void checkBubbleBreak(int x, int y)
    {
        if (x < 0 || x > bubbleTotalX - 1 || y < 0 || y > bubbleTotalY - 1)
        {
            return;
        }
        // breakCheckFlag lets each neighbor react once per turn even when several group members
        // touch it, so a two-hit stone loses one hit per match.
        if (!bubbles[y, x].breakCheckFlag)
        {
            bubbles[y, x].breakCheckFlag = true;
            if (bubbles[y, x].gameObject.activeSelf && !bubbles[y, x].releaseFlag)
            {
                // Stone test: color 6 gives -1 and cracks for any break color, while colors 7 to
                // 11 give 0 to 4 and crack only for the matching color. Color 9 cracks when
                // breakColor is 2.
                bubbleColor = bubbles[y, x].bubbleColor - colorStoneIndex;
                //石と一緒に消えるもの
                if (bubbleColor >= -1 && bubbleColor <= normalBubbleNum - 1)
                {
                    //該当する石の色-初期石or石用のカラー0の色
                    if (breakColor == bubbleColor || bubbleColor == -1)
                    {
                        bubbles[y, x].releaseFlag = true;
                        bubbles[y, x].releaseType = Bubble.Release.Stone;
                        // A stone on its last hit leaves stoneBubbles now, so it no longer anchors
                        // anything in this turn's ceiling search.
                        if (bubbles[y, x].stoneLife <= 1)
                        {
                            stoneBubbles.Remove(bubbles[y, x]);
                        }
                    }
                }
                else if (bubbles[y, x].bubbleColor == 12)
                {
                    // Color 12 is released as Colorful, so updateRelease recolors it to breakColor
                    // instead of removing it.
                    bubbles[y, x].releaseFlag = true;
                    bubbles[y, x].releaseType = Bubble.Release.Colorful;
                    if (bubbles[y, x].randomBotherFlag)
                    {
                        randomBotherBubbles.Remove(bubbles[y, x]);
                        bubbles[y, x].randomBotherFlag = false;
                        if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                        {
                            bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                        }
                    }
                }
                else if (bubbles[y, x].bubbleColor == 22)
                {
                    // Color 22 is not released; it is replaced in place by a random treasure
                    // block, with a particle.
                    playParticle(x, y);
                    SetOtherBlock(treasureBubblesChar[UnityEngine.Random.Range(0, treasureBubblesChar.Length)], x, y);
                    if (bubbles[y, x].randomBotherFlag)
                    {
                        randomBotherBubbles.Remove(bubbles[y, x]);
                        bubbles[y, x].randomBotherFlag = false;
                        if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                        {
                            bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    // Any other color triggers its area effect, if it has one.
                    SetSpechialBubbleFunc(x, y);
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the cell's color has an area effect, after flagging the cell and
    /// triggering the effect. The cell's releaseType is left as it was.
    /// </summary>
    private bool SetSpechialBubbleFunc(int x, int y)
    {
        //爆弾用フラグ設定
        if (bubbles[y, x].bubbleColor == 15)
        {
            bubbles[y, x].releaseFlag = true;
            checkBomb(x, y);
            return true;
        }
        //ライン消し用フラグ設定
        if (bubbles[y, x].bubbleColor == 17)
        {
            bubbles[y, x].releaseFlag = true;
            checkWidthBreak(y);
            return true;
        }
        //ライン消し用フラグ設定
        if (bubbles[y, x].bubbleColor == 18)
        {
            bubbles[y, x].releaseFlag = true;
            checkHeightBreak(x);
            return true;
        }
        //色全部フラグ設定
        if (bubbles[y, x].bubbleColor == 19)
        {
            bubbles[y, x].releaseFlag = true;
            // Releases every cell of breakColor, the color of the last placed bubble.
            checkSameColorBreak(breakColor);
            return true;
        }
        return false;
    }

    /// <summary>
    /// A stone with life 2 loses one hit and shows its cracked sprite for 10 points. At 0 it pops
    /// through releaseBubbleOne, for 10 plus 30 points.
    /// </summary>
    private void stoneBreakOne(int x, int y)
    {
        bubbles[y, x].stoneLife--;
        if (bubbles[y, x].stoneLife <= 0)
        {
            releaseBubbleOne(x, y);
            bubbles[y, x].gameObject.layer = LayerMask.NameToLayer("FallBubble");
            addScore(30);
        }
        else
        {
            bubbles[y, x].sprite.spriteName = spriteBreakStoneNames[bubbles[y, x].bubbleColor - colorStoneIndex + 1];
            addScore(10);
        }
    }

    /// <summary>
    /// The twin takes the old color so the particle shows it. The grid bubble then takes breakColor
    /// and stays in place.
    /// </summary>
    private void colofulBreakOne(int x, int y)
    {
        fallBubbles[y, x].ChangeBubbleColor(bubbles[y, x].bubbleColor);
        playParticle(x, y);
        bubbles[y, x].ChangeBubbleColor(breakColor);
        addScore(10);
    }

    //リリースするバブル色をセットする
    private void checkBubbleColorful(int x, int y)
    {
        // Only the six neighbors of the placed bubble are checked, not those of the whole group.
        checkBubbleColorfulState(x - 1, y);
        checkBubbleColorfulState(x + 1, y);
        if (y % 2 == 0)
        {
            //左から参照
            checkBubbleColorfulState(x - 1, y - 1);
            checkBubbleColorfulState(x - 1, y + 1);
            checkBubbleColorfulState(x, y - 1);
            checkBubbleColorfulState(x, y + 1);
        }
        else
        {
            //右から参照
            checkBubbleColorfulState(x, y - 1);
            checkBubbleColorfulState(x, y + 1);
            checkBubbleColorfulState(x + 1, y - 1);
            checkBubbleColorfulState(x + 1, y + 1);
        }
    }

    /// <summary>
    /// Color-14 neighbors take breakColor, or a random basic color once if randomFlag is set.
    /// Unlike the release passes, this does not depend on the threshold.
    /// </summary>
    public void checkBubbleColorfulState(int x, int y)
    {
        if (x < 0 || x > bubbleTotalX - 1 || y < 0 || y > bubbleTotalY - 1)
        {
            return;
        }
        if (bubbles[y, x].bubbleColor == 14)
        {
            int color = -1;
            if (!bubbles[y, x].randomFlag)
            {
                color = breakColor;
            }
            else
            {
                color = GetRandomBubbles();
                bubbles[y, x].randomFlag = false;
                if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                }
            }
            bubbles[y, x].ChangeBubbleColor(color);
            // The twin gets the same color, so the particle and any later drop match it.
            fallBubbles[y, x].ChangeBubbleColor(color);
            playParticle(x, y);
            if (bubbles[y, x].randomBotherFlag)
            {
                randomBotherBubbles.Remove(bubbles[y, x]);
                bubbles[y, x].randomBotherFlag = false;
                if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
                {
                    bubbles[y, x].diamondSprite.gameObject.SetActive(false);
                }
            }
        }
    }

    //爆弾判定
    private void checkBomb(int x, int y)
    {
        // Blast over the six neighbors of (x, y); the center is not flagged here.
        checkBombBreak(x - 1, y);
        checkBombBreak(x + 1, y);
        if (y % 2 == 0)
        {
            //左から参照
            checkBombBreak(x - 1, y - 1);
            checkBombBreak(x - 1, y + 1);
            checkBombBreak(x, y - 1);
            checkBombBreak(x, y + 1);
        }
        else
        {
            //右から参照
            checkBombBreak(x, y - 1);
            checkBombBreak(x, y + 1);
            checkBombBreak(x + 1, y - 1);
            checkBombBreak(x + 1, y + 1);
        }
    }

    /// <summary>
    /// Flags one cell Normal and chains its own area effect. A stone leaves stoneBubbles because a
    /// blast removes it outright instead of cracking it.
    /// </summary>
    private void checkBombBreak(int x, int y)
    {
        if (x < 0 || x > bubbleTotalX - 1 || y < 0 || y > bubbleTotalY - 1)
        {
            return;
        }
        if (bubbles[y, x].gameObject.activeSelf && !bubbles[y, x].releaseFlag)
        {
            bubbles[y, x].releaseFlag = true;
            bubbles[y, x].releaseType = Bubble.Release.Normal;
            bubbles[y, x].gameObject.layer = LayerMask.NameToLayer("FallBubble");
            //ここから爆弾範囲内の特殊バブル判定
            if(!SetSpechialBubbleFunc(x,y))
            {
                //石階層だった場合、持っているlistから解除
                bubbleColor = bubbles[y, x].bubbleColor - colorStoneIndex;
                // Same -1 to 4 stone range as in checkBubbleBreak.
                if (bubbleColor >= -1 && bubbleColor <= normalBubbleNum - 1)
                {
                    stoneBubbles.Remove(bubbles[y, x]);
                }
            }
        }
    }

    //ライン消し
    private void checkWidthBreak(int y)
    {
        // Releases every active cell of row y and chains the effects of the cells it reaches.
        for (int i = 0; i < bubbleTotalX; i++)
        {
            if (bubbles[y, i].gameObject.activeSelf && !bubbles[y, i].releaseFlag)
            {
                bubbles[y, i].releaseFlag = true;
                bubbles[y, i].releaseType = Bubble.Release.Normal;
                bubbles[y, i].gameObject.layer = LayerMask.NameToLayer("FallBubble");
                if (!SetSpechialBubbleFunc(i, y))
                {
                    //石階層だった場合、持っているlistから解除
                    bubbleColor = bubbles[y, i].bubbleColor - colorStoneIndex;
                    if (bubbleColor >= -1 && bubbleColor <= normalBubbleNum - 1)
                    {
                        stoneBubbles.Remove(bubbles[y, i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Releases every active cell of column x with the same chaining; because odd rows are shifted,
    /// these cells sit in a zigzag.
    /// </summary>
    private void checkHeightBreak(int x)
    {
        for (int i = 0; i < bubbleTotalY; i++)
        {
            if (bubbles[i, x].gameObject.activeSelf && !bubbles[i, x].releaseFlag)
            {
                bubbles[i, x].releaseFlag = true;
                bubbles[i, x].releaseType = Bubble.Release.Normal;
                bubbles[i, x].gameObject.layer = LayerMask.NameToLayer("FallBubble");
                if (!SetSpechialBubbleFunc(x, i))
                {
                    //石階層だった場合、持っているlistから解除
                    bubbleColor = bubbles[i, x].bubbleColor - colorStoneIndex;
                    if (bubbleColor >= -1 && bubbleColor <= normalBubbleNum - 1)
                    {
                        stoneBubbles.Remove(bubbles[i, x]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Flags every active unreleased cell of exactly this color. Stones of the same basic color
    /// have other numbers and are not included.
    /// </summary>
    private void checkSameColorBreak(int color)
    {
        for (int y = 0; y < bubbleTotalY; y++)
        {
            for (int x = 0; x < bubbleTotalX; x++)
            {
                if (bubbles[y, x].gameObject.activeSelf && !bubbles[y, x].releaseFlag && bubbles[y, x].bubbleColor == color)
                {
                    bubbles[y, x].releaseFlag = true;
                    bubbles[y, x].releaseType = Bubble.Release.Normal;
                    bubbles[y, x].gameObject.layer = LayerMask.NameToLayer("FallBubble");
                }
            }
        }
    }

    /// <summary>
    /// Picks two cells around the struck color-21 bubble from its row parity and where the shot
    /// hit. Struck (3,2) hit on the right, not in its row, grows (4,2) and (2,3).
    /// </summary>
    private void checkGrowthBubble(bool bSameLine, bool bRight)
    {
        if (collBubbleY % 2 == 0)
        {
            if (!bSameLine)
            {
                if (bRight)
                {
                    GrowthBubble(collBubbleX + 1, collBubbleY);
                    GrowthBubble(collBubbleX - 1, collBubbleY + 1);
                }
                else
                {
                    GrowthBubble(collBubbleX - 1, collBubbleY);
                    GrowthBubble(collBubbleX, collBubbleY + 1);
                }
            }
            else if (bRight)
            {
                GrowthBubble(collBubbleX, collBubbleY - 1);
                GrowthBubble(collBubbleX, collBubbleY + 1);
            }
            else
            {
                GrowthBubble(collBubbleX - 1, collBubbleY - 1);
                GrowthBubble(collBubbleX - 1, collBubbleY + 1);
            }
        }
        else
        {
            if (!bSameLine)
            {
                if (bRight)
                {
                    GrowthBubble(collBubbleX + 1, collBubbleY);
                    GrowthBubble(collBubbleX, collBubbleY + 1);
                }
                else
                {
                    GrowthBubble(collBubbleX - 1, collBubbleY);
                    GrowthBubble(collBubbleX + 1, collBubbleY + 1);
                }
            }
            else if (bRight)
            {
                GrowthBubble(collBubbleX + 1, collBubbleY - 1);
                GrowthBubble(collBubbleX + 1, collBubbleY + 1);
            }
            else
            {
                GrowthBubble(collBubbleX, collBubbleY - 1);
                GrowthBubble(collBubbleX, collBubbleY + 1);
            }
        }
    }

    /// <summary>
    /// Only empty cells grow. The new bubble takes a present basic color and is not counted in
    /// bubbleNum until the next recount. It ends with checkFlag set, so the match search that
    /// follows skips it, and releaseBubble clears the flag again.
    /// </summary>
    private void GrowthBubble(int x, int y)
    {
        if (x < 0 || x > bubbleTotalX - 1 || y < 0 || y > bubbleTotalY - 1)
        {
            return;
        }
        if (!bubbles[y, x].gameObject.activeSelf)
        {
            pos = Vector3.zero;
            pos.x = bubbleBase.transform.localPosition.x + (bubbleOffsetX * x) + ((bubbleOffsetX / 2.0f) * (y % 2));
            pos.y = bubbleBase.transform.localPosition.y - (bubbleOffsetY * y);
            pos.z = 0.0f;
            bubbles[y, x].transform.localPosition = pos;
            bubbles[y, x].transform.localScale = bubbleBase.transform.localScale;
            bubbles[y, x].sprite.transform.localPosition = Vector3.zero;
            bubbles[y, x].sprite.transform.localEulerAngles = Vector3.zero;
            bubbles[y, x].sprite.transform.localScale = bubbleBase.sprite.transform.localScale;
            //フラグ設定
            bubbles[y, x].releaseFlag = false;
            bubbles[y, x].releaseType = Bubble.Release.Normal;
            bubbles[y, x].status = Bubble.Status.Wait;
            bubbles[y, x].indexX = x;
            bubbles[y, x].indexY = y;
            bubbles[y, x].diamondFlag = false;
            bubbles[y, x].transform.GetComponent<SphereCollider>().isTrigger = false;
            bubbles[y, x].transform.GetComponent<SphereCollider>().radius = 20f;
            fallBubbles[y, x].soundFlag = true;
            //色振り分け
            List<int> normalBubbles = new List<int>();
            for (int i = 0; i < normalBubbleNum; i++)
            {
                if (bubbleNum[i] > 0)
                {
                    normalBubbles.Add(i);
                }
            }
            bubbles[y, x].ChangeBubbleColor(normalBubbles[UnityEngine.Random.Range(0, normalBubbles.Count)]);
            if (!bubbles[y, x].gameObject.activeSelf)
            {
                bubbles[y, x].gameObject.SetActive(true);
            }
            if (bubbles[y, x].diamondSprite.gameObject.activeSelf)
            {
                bubbles[y, x].diamondSprite.gameObject.SetActive(false);
            }
            if (fallBubbles[y, x].gameObject.activeSelf)
            {
                fallBubbles[y, x].gameObject.SetActive(false);
            }
            bubbles[y, x].gameObject.layer = LayerMask.NameToLayer("Bubble");
            //成長だった場合のみ
            bubbles[y, x].checkFlag = true;
        }
    }

    /// <summary>
    /// Fills every empty cell of row y with a present basic color and plays its particle.
    /// </summary>
    private void checkWidthCreate(int y)
    {
        for (int i = 0; i < bubbleTotalX; i++)
        {
            if (!bubbles[y, i].gameObject.activeSelf)
            {
                SetBaseBubble(i, y);
                playParticle(i, y);
            }
        }
    }

    /// <summary>
    /// Fills the empty cells of column x from row y up to row 0; a negative y does nothing.
    /// </summary>
    private void checkHeightCreate(int x, int y)
    {
        if (y < 0)
        {
            return;
        }
        for (; y >= 0; y--)
        {
            if (!bubbles[y, x].gameObject.activeSelf)
            {
                SetBaseBubble(x, y);
                playParticle(x, y);
            }
        }
    }

    /// <summary>
    /// Tries the six neighbors in random order without repeats: each round draws one remaining
    /// entry and removes it. The first empty cell inside the grid gets an obstacle. false means all
    /// six were taken or outside the grid.
    /// </summary>
    private bool checkRandomRotationAndCreateBother(int x, int y)
    {
        List<int> randomRotation = new List<int> { 0, 1, 2, 3, 4, 5 };
        int randomSelect = -1;
        for (int i = 6; i > 0; i--)
        {
            randomSelect = UnityEngine.Random.Range(0, i);
            switch (randomRotation[randomSelect])
            {
                case 0:
                    if (CheckBubbleActiveAndCreateBother(x - 1, y))
                    {
                        return true;
                    }
                    break;
                case 1:
                    if (CheckBubbleActiveAndCreateBother(x + 1, y))
                    {
                        return true;
                    }
                    break;

                case 2:
                    if (y % 2 == 0)
                    {
                        if (CheckBubbleActiveAndCreateBother(x - 1, y - 1))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (CheckBubbleActiveAndCreateBother(x, y - 1))
                        {
                            return true;
                        }
                    }
                    break;
                case 3:
                    if (y % 2 == 0)
                    {
                        if (CheckBubbleActiveAndCreateBother(x - 1, y + 1))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (CheckBubbleActiveAndCreateBother(x, y + 1))
                        {
                            return true;
                        }
                    }
                    break;
                case 4:
                    if (y % 2 == 0)
                    {
                        if (CheckBubbleActiveAndCreateBother(x, y - 1))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (CheckBubbleActiveAndCreateBother(x + 1, y - 1))
                        {
                            return true;
                        }
                    }
                    break;
                case 5:
                    if (y % 2 == 0)
                    {
                        if (CheckBubbleActiveAndCreateBother(x, y + 1))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (CheckBubbleActiveAndCreateBother(x + 1, y + 1))
                        {
                            return true;
                        }
                    }
                    break;
            }
            randomRotation.Remove(randomRotation[randomSelect]);
        }
        return false;
    }

    /// <summary>
    /// An empty cell inside the grid becomes a random obstacle from randomBotherBubblesChar.
    /// </summary>
    private bool CheckBubbleActiveAndCreateBother(int x, int y)
    {
        if (x < 0 || x > bubbleTotalX - 1 || y < 0 || y > bubbleTotalY - 1)
        {
            return false;
        }
        if (!bubbles[y, x].gameObject.activeSelf)
        {
            SetOtherBlock(randomBotherBubblesChar[UnityEngine.Random.Range(0, randomBotherBubblesChar.Length)], x, y);
            playParticle(x, y);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same random neighbor order, filling the first empty cell with a basic color instead.
    /// </summary>
    private bool checkRandomRotationAndCreateBase(int x, int y)
    {
        List<int> randomRotation = new List<int> { 0, 1, 2, 3, 4, 5 };
        int randomSelect = -1;
        for (int i = 6; i > 0; i--)
        {
            randomSelect = UnityEngine.Random.Range(0, i);
            switch (randomRotation[randomSelect])
            {
                case 0:
                    if (CheckBubbleActiveAndCreateBase(x - 1, y))
                    {
                        return true;
                    }
                    break;
                case 1:
                    if (CheckBubbleActiveAndCreateBase(x + 1, y))
                    {
                        return true;
                    }
                    break;

                case 2:
                    if (y % 2 == 0)
                    {
                        if (CheckBubbleActiveAndCreateBase(x - 1, y - 1))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (CheckBubbleActiveAndCreateBase(x, y - 1))
                        {
                            return true;
                        }
                    }
                    break;
                case 3:
                    if (y % 2 == 0)
                    {
                        if (CheckBubbleActiveAndCreateBase(x - 1, y + 1))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (CheckBubbleActiveAndCreateBase(x, y + 1))
                        {
                            return true;
                        }
                    }
                    break;
                case 4:
                    if (y % 2 == 0)
                    {
                        if (CheckBubbleActiveAndCreateBase(x, y - 1))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (CheckBubbleActiveAndCreateBase(x + 1, y - 1))
                        {
                            return true;
                        }
                    }
                    break;
                case 5:
                    if (y % 2 == 0)
                    {
                        if (CheckBubbleActiveAndCreateBase(x, y + 1))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (CheckBubbleActiveAndCreateBase(x + 1, y + 1))
                        {
                            return true;
                        }
                    }
                    break;
            }
            randomRotation.Remove(randomRotation[randomSelect]);
        }
        return false;
    }

    private bool CheckBubbleActiveAndCreateBase(int x, int y)
    {
        if (x < 0 || x > bubbleTotalX - 1 || y < 0 || y > bubbleTotalY - 1)
        {
            return false;
        }
        if (!bubbles[y, x].gameObject.activeSelf)
        {
            SetBaseBubble(x, y);
            playParticle(x, y);
            return true;
        }
        return false;
    }

    //適宜functionBaseで呼び出し　フラグ管理
    private void InitStop()
    {
        stopFlag = false;
        stopGearFlag = false;
    }

    /// <summary>
    /// Leaves the points in addScoreValue and calls every listener. Nothing is summed here.
    /// </summary>
    public void addScore(int addValue)
    {
        addScoreValue = addValue;
        for (int i = 0; i < bubbleReleaseFuncs.Count; i++)
        {
            bubbleReleaseFuncs[i]();
        }
    }

    /// <summary>
    /// Arms a star shot. Only the sprite changes and the color number stays; swapping is blocked
    /// until breakStarBubble clears the flag.
    /// </summary>
    public void SetStarBubble()
    {
        starBubbleFlag = true;
        nextBubble.sprite.spriteName = "block_26_1";
    }

    //ブレイクバブル着弾：当たったバブルを種類を問わず壊し、自身は残らない。天井に届いたものは何も壊さない
    public void breakStarBubble(int x, int y)
    {
        // A negative y means nothing was struck, so only the particle and the release request run.
        // Otherwise the struck cell is released with any area effect, and the ceiling check drops
        // whatever hung from it.
        playParticleNextBubble();
        starBubbleFlag = false;
        if (y >= 0)
        {
            checkBombBreak(x, y);
            CheckCeilingStart();
        }
        releaseCheckFlag = true;
        notExplosionTime = 2;
    }

    /// <summary>
    /// Shows the indicator and restarts both tweens from the beginning.
    /// </summary>
    public void SetBubble5Left()
    {
        if (!Bubble5Left.activeSelf)
        {
            Bubble5Left.SetActive(true);
        }
        Bubble5Left.GetComponent<TweenScale>().ResetToBeginning();
        Bubble5Left.GetComponent<TweenAlpha>().ResetToBeginning();
        Bubble5Left.GetComponent<TweenScale>().Play(true);
        Bubble5Left.GetComponent<TweenAlpha>().Play(true);
    }

    private void FinishBubble5Left()
    {
        if (Bubble5Left.activeSelf)
        {
            Bubble5Left.SetActive(false);
        }
    }

    /// <summary>
    /// itemNo must be below Item.Max, 4. The flag is static, so it stays set until SetItem consumes
    /// it in a later CreateBubbles.
    /// </summary>
    public static void SetItemUseFlag(int itemNo, bool useFlag)
    {
        itemUseFlag[itemNo] = useFlag;
    }

    /// <summary>
    /// Consumes each set item flag once per board build. Reflection only changes the guide; the
    /// other items turn a random stage cell from normalBubbles into their block.
    /// </summary>
    private void SetItem()
    {
        for(int i = 0; i < (int)Item.Max;i++)
        {
            if(itemUseFlag[i])
            {
                // The flag is cleared first, so an item is dropped even when no cell is left for
                // it.
                itemUseFlag[i] = false;
                if ((Item)i == Item.Reflection)
                {
                    rayBubbleTotal = rayBubblerayBubbleTotalReflection;
                    reflectFlag = true;
                }
                else
                {
                    //通常バブルがあるかどうか
                    if (normalBubbles.Count > 0)
                    {
                        // itemBubblesChar[i] gives 'w', 'v' or '=' for Bomb, AllColor and
                        // SameColor. The used cell is removed from the list, so two items do not
                        // land on the same cell.
                        int indexRandom = UnityEngine.Random.Range(0, normalBubbles.Count);
                        SetOtherBlock(itemBubblesChar[i], normalBubbles[indexRandom].indexX, normalBubbles[indexRandom].indexY);
                        normalBubbles.Remove(normalBubbles[indexRandom]);
                    }
                    else
                    {
                        // With no stage cell available, the item is neither placed nor deducted.
                        continue;
                    }
                }

                // Each placed item lowers its saved count by one and reports the use with the
                // count before and after. The diamond count is passed unchanged in both positions.
                switch ((Item)i)
                {
                    case Item.Bomb:
                        SaveData.instance.data.bombBubblePoint--;
                        // アイテム使用通知送信処理
                        BuyDiamondWindow.SendUserItemsData(
                            14,
                            1,
                            WorldManager.GetStageNumberAsServer(),
                            0,
                            SaveData.instance.data.bombBubblePoint + 1,
                            SaveData.instance.data.bombBubblePoint,
                            0,//stay count
                            SaveData.instance.data.diamondPoint,
                            SaveData.instance.data.diamondPoint 
                            );
                        break;
                    case Item.AllColor:
                        SaveData.instance.data.allColorBubblePoint--;
                        // アイテム使用通知送信処理
                        BuyDiamondWindow.SendUserItemsData(
                            15,
                            1,
                            WorldManager.GetStageNumberAsServer(),
                            0,
                            SaveData.instance.data.allColorBubblePoint + 1,
                            SaveData.instance.data.allColorBubblePoint,
                            0,//stay count
                            SaveData.instance.data.diamondPoint,
                            SaveData.instance.data.diamondPoint 
                            );
                        break;
                    case Item.SameColor:
                        SaveData.instance.data.sameColorBubblePoint--;
                        // アイテム使用通知送信処理
                        BuyDiamondWindow.SendUserItemsData(
                            16,
                            1,
                            WorldManager.GetStageNumberAsServer(),
                            0,
                            SaveData.instance.data.sameColorBubblePoint + 1,
                            SaveData.instance.data.sameColorBubblePoint,
                            0,//stay count
                            SaveData.instance.data.diamondPoint,
                            SaveData.instance.data.diamondPoint
                            );
                        break;
                    case Item.Reflection:
                        SaveData.instance.data.reflectionPoint--;
                        // アイテム使用通知送信処理
                        BuyDiamondWindow.SendUserItemsData(
                            17,
                            1,
                            WorldManager.GetStageNumberAsServer(),
                            0,
                            SaveData.instance.data.reflectionPoint + 1,
                            SaveData.instance.data.reflectionPoint,
                            0,//stay count
                            SaveData.instance.data.diamondPoint,
                            SaveData.instance.data.diamondPoint 
                            );
                        break;
                }
            }
        }
    }
}

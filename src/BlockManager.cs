using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The block board: a blockTotalX x blockTotalY grid of blocks copied from blockBase, row 0 at the
/// top, and the counters that the blocks keep while they swap, fall and are released.
/// </summary>
public class BlockManager : MonoBehaviour
{
	public Block blockBase;
	public int blockTotalX;
	public int blockTotalY;
	public float blockOffsetX;
	public float blockOffsetY;
	public float swapTime;
	public float blockReleaseTime;
	public float gravity;
	public List<Block.Attribute> blockAttributeList;
	public List<Material> particleMaterials;
	public Material plateExplosionMaterial;
	public AudioSource fallFinishSound;

	[HideInInspector]
	public Block[,] blocks;
	[HideInInspector]
	public Block swapBlockPrev;
	[HideInInspector]
	public Block catchBlockPrev;
	[HideInInspector]
	public bool judgeFlag;
	[HideInInspector]
	public bool releaseFlag;
	[HideInInspector]
	public int swapTotal;
	[HideInInspector]
	public int fallTotal;
	[HideInInspector]
	public int releaseTotal;
	[HideInInspector]
	public int releaseFinish;
	[HideInInspector]
	public int plateTotal;
	[HideInInspector]
	public int clearBlockExist;
	[HideInInspector]
	public int clearBlockAExist, clearBlockBExist, clearBlockCExist;
	[HideInInspector]
	public int clearBlockATotal, clearBlockBTotal, clearBlockCTotal;

	void Awake()
	{
		CreateBlocks();
	}

	void Update()
	{
		if (releaseFlag && releaseFinish == releaseTotal)
		{
			ReleaseFinish();
		}
	}

	/// <summary>
	/// Once every release that started has ended: each released block sends its type's
	/// releaseFinishMethodList and is replaced, the top row first, so that a column with several
	/// released blocks drops what lies above each of them.
	/// </summary>
	void ReleaseFinish()
	{
		releaseFlag = false;
		releaseTotal = 0;
		releaseFinish = 0;
		for (int y = 0; y < blockTotalY; y++)
		{
			for (int x = 0; x < blockTotalX; x++)
			{
				if (!blocks[y, x].releaseFlag)
				{
					continue;
				}
				foreach (CallMethod method in blockAttributeList[blocks[y, x].type].releaseFinishMethodList)
				{
					method.Send();
				}
				BlockReleaseAndCreate(x, y);
			}
		}
	}

	/// <summary>
	/// Fills the grid with copies of blockBase of random type and colour, then hides the template.
	/// </summary>
	void CreateBlocks()
	{
		blocks = new Block[blockTotalY, blockTotalX];
		for (int y = 0; y < blockTotalY; y++)
		{
			for (int x = 0; x < blockTotalX; x++)
			{
				Block block = Instantiate(blockBase.gameObject).GetComponent<Block>();
				block.transform.parent = blockBase.transform.parent;
				block.transform.localPosition = blockBase.transform.localPosition + new Vector3(blockOffsetX * x, -blockOffsetY * y, 0f);
				block.transform.localScale = blockBase.transform.localScale;
				block.name = "Block" + y + "_" + x;
				block.indexX = x;
				block.indexY = y;
				RandomBlock(block);
				blocks[y, x] = block;
			}
		}
		blockBase.gameObject.SetActive(false);
	}

	void RandomBlock(Block block)
	{
		block.TypeRandom();
		block.ChangeBlockColor(Random.Range(0, Mathf.Max(1, blockAttributeList[block.type].spriteNames.Count)));
	}

	/// <summary>
	/// Swaps the contents of two blocks: each takes the other's type and colour and slides in from
	/// the other's cell.
	/// </summary>
	public void SwapBlocks(Block catchBlock, Block swapBlock)
	{
		catchBlockPrev = catchBlock;
		swapBlockPrev = swapBlock;
		int type = catchBlock.type, color = catchBlock.blockColor;
		catchBlock.SetType(swapBlock.type);
		catchBlock.ChangeBlockColor(swapBlock.blockColor);
		swapBlock.SetType(type);
		swapBlock.ChangeBlockColor(color);
		catchBlock.SwapStart(swapBlock, true);
		swapBlock.SwapStart(catchBlock, true);
	}

	/// <summary>
	/// Releases the block at (x, y): the blocks above it drop one row and a new block is created at
	/// the top of the column. Each moved block falls from where it was into its new cell.
	/// </summary>
	public void BlockReleaseAndCreate(int x, int y)
	{
		for (int i = y; i > 0; i--)
		{
			Block from = blocks[i - 1, x];
			Block to = blocks[i, x];
			to.SetType(from.type);
			to.ChangeBlockColor(from.blockColor);
			StartFall(to, from.blockPos.y + blockOffsetY);
		}
		Block top = blocks[0, x];
		RandomBlock(top);
		StartFall(top, blockOffsetY);
	}

	void StartFall(Block block, float height)
	{
		iTween.Stop(block.sprite.gameObject);
		block.releaseFlag = false;
		block.sprite.transform.localScale = Vector3.one;
		block.sprite.transform.localEulerAngles = Vector3.zero;
		block.blockPos = new Vector3(0f, height, 0f);
		if (block.status != Block.Status.Fall)
		{
			block.status = Block.Status.Fall;
			fallTotal++;
		}
	}
}

/*
 * Builds a three-lane driving track from pooled blocks and fills it with obstacles read from a
 * precomputed row map. Awake reads tuning constants, then GenerateChunks plans the fork, bridge
 * and gate rows, and GenerateRunData (or GenerateTutorialRunData) writes weighted patterns into
 * map, one Row per road row. StartGeneration chains the first three blocks. After that,
 * OnBlockEntered recycles passed blocks through RemoveBlock, whose AddBlock call hangs the next
 * block on the previous block's endPoint, and AddObstaclesToBlock uses up map rows through the
 * shared rowCounter. genNewMap rebuilds the map mid-run, saving and restoring rowCounter through
 * normalRowCounter.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class LevelGenerator : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Chooses which area flag (area1, area2 or area3) GetWeightedPattern matches against the
    /// pattern data.
    /// </summary>
    public Level currentLevel = new Level();
    [NonSerialized] public static int LANES = 3;
    public UnityEngine.GameObject player;
    /// <summary>
    /// Active blocks in road order. Each block is parented to the previous block's endPoint, and
    /// index 0 is the oldest block, the one OnBlockEntered trims the list back to.
    /// </summary>
    public List<LevelBlock> currentBlocks;
    /// <summary>
    /// Forks that have been placed, oldest first. RemoveBranch dequeues one per taken fork and
    /// returns it to branchPool.
    /// </summary>
    public Queue<LevelBranch> currentBranches;
    /// <summary>
    /// Set by OnBranchTaken so that the next OnBlockEntered schedules RemoveBranch once the player
    /// has driven onto a block past the fork.
    /// </summary>
    private bool shouldCleanUpBranch = false;
    /// <summary>
    /// Set when the map runs out of rows or a transition block is forced in. While it is set,
    /// AddBlock treats its next call as the last block of the run.
    /// </summary>
    public bool done = false;
    /// <summary>
    /// Inactive plain blocks that AddBlock draws from at random. RemoveBlock returns non-bridge
    /// blocks here.
    /// </summary>
    public List<LevelBlock> blockPool;
    public List<LevelBranch> branchPool;
    public List<Gate> gatePool;
    /// <summary>
    /// Bridge block pools. Bridge blocks are never put back by RemoveBlock, so each pool shrinks as
    /// bridges are driven.
    /// </summary>
    public List<LevelBlock> threeLaneBridgePool;
    public List<LevelBlock> twoLaneBridgeLeftPool;
    public List<LevelBlock> twoLaneBridgeRightPool;
    /// <summary>
    /// Connector pieces placed where a bridge starts or ends, chosen by bridge type and, for
    /// two-lane bridges, by side.
    /// </summary>
    public BridgeConnector twoLaneBridgeLeftStart;
    public BridgeConnector twoLaneBridgeLeftEnd;
    public BridgeConnector twoLaneBridgeRightStart;
    public BridgeConnector twoLaneBridgeRightEnd;
    public BridgeConnector threeLaneBridgeStart;
    public BridgeConnector threeLaneBridgeEnd;
    public UnityEngine.GameObject obstacleMountObj;
    public UnityEngine.Transform preloadedObstacleParent;
    /// <summary>
    /// Children of preloadedObstacleParent keyed by object name. If two children share a name, the
    /// first one is kept.
    /// </summary>
    public Dictionary<string, UnityEngine.GameObject> preloadedObstacleDict;
    public UnityEngine.GameObject transitionObstacle;
    public LevelBlock transitionBlock;
    public UnityEngine.GameObject quickTransitionPiece;
    public WireToVanPiece wireToVanPiece;
    public float fallAwaySpeed = 20.0f;
    /// <summary>
    /// Once true, AddBlock exits before placing anything, so no block is chained after the
    /// transition block.
    /// </summary>
    public bool hasAddedFinalBlock = false;
    /// <summary>
    /// Records whether the previous AddBlock placed a bridge block. AddBlock uses it to decide when
    /// to insert a bridge start or bridge end connector.
    /// </summary>
    public bool wasLastBlockBridge = false;
    public Bridge lastBridge;
    public bool generatingNewMap = false;
    public bool generatingInitialMap = false;
    public bool addingObstaclesToBlock = false;
    /// <summary>
    /// Counts how many maps genNewMap has built in turtle time. GenerateRunData uses it to choose
    /// the "easy" group on the first such map and "normal" after that.
    /// </summary>
    public int ttCounter = 0;
    /// <summary>
    /// One Row per road row, indexed by rowCounter when obstacles are attached to block slots.
    /// </summary>
    private List<Row> map;
    private List<int> transitions;
    /// <summary>
    /// Bridges keyed by their start row. AddBlock looks them up by rowCounter, and GenerateRunData
    /// scans them to tell whether a row lies on a bridge.
    /// </summary>
    private Dictionary<int, Bridge> bridges;
    private List<int> gates;
    /// <summary>
    /// Per-fork lists of pattern lengths, keyed by turn index, that ScrambleObstaclePatterns uses
    /// to reorder obstacles after a side branch is taken.
    /// </summary>
    private Dictionary<int, List<int>> lengths;
    /// <summary>
    /// Sorted row boundaries (forks, gates, bridge starts and ends) that a generated pattern must
    /// not cross.
    /// </summary>
    private List<int> chunks;
    /// <summary>
    /// Starts as a count of blocks and becomes a count of rows once Awake multiplies it by
    /// blockLength.
    /// </summary>
    public int runLength = 100;
    private int blankStart = 2;
    private int blankAfterTurn = 2;
    /// <summary>
    /// Blocks added so far, excluding the transition block. When it reaches runLength / 20,
    /// AddBlock makes the next block the last one.
    /// </summary>
    private int blockCounter = 0;
    private int numTrans = 0;
    private int numBridges = 0;
    private int bridgeLength = 0;
    private int minTrans = 0;
    private int maxTrans = 0;
    private int transGap = 0;
    /// <summary>
    /// Next map row to assign to an obstacle slot. AddObstaclesToBlock advances it, and genNewMap
    /// rewinds it.
    /// </summary>
    private int rowCounter = 0;
    /// <summary>
    /// Index of the next fork the player reaches. It is incremented whether or not the branch is
    /// taken, so it stays in step with lengths.
    /// </summary>
    private int turnCounter = 0;
    /// <summary>
    /// -1 means no tutorial step is active.
    /// </summary>
    public int currentTutorialStep = -1;
    public bool currentTutorialCanPause = false;
    public LevelBlock lastEnteredBlock;
    public int blockLength = 20;
    public int fullRowChunk;
    public int minRowChunk;
    /// <summary>
    /// Row saved by genNewMap before it rewinds rowCounter. It starts at -1, which genNewMap reads
    /// as "no map has been regenerated yet".
    /// </summary>
    private int normalRowCounter = -1;
    private bool turtleTime = false;
    public VanDriver van;
    [NonSerialized] public static LevelGenerator instance;
    
    public virtual void Awake()
    {
        // Random.Range on ints excludes its upper bound, so each "+ 1" below makes the configured
        // maximum reachable.
        UnityEngine.Application.targetFrameRate = 60;
        instance = this;
        runLength = UnityEngine.Random.Range(GameDataManager.Instance().integerConstants["MIN_STREET_RUN_DISTANCE"], GameDataManager.Instance().integerConstants["MAX_STREET_RUN_DISTANCE"] + 1);
        // Converts the run length from blocks to rows. For example, 100 blocks × 20 = 2000 rows.
        runLength *= blockLength;
        blankStart = GameDataManager.Instance().integerConstants["BLANK_START"];
        blankAfterTurn = GameDataManager.Instance().integerConstants["BLANK_AFTER_TURN"];
        minTrans = GameDataManager.Instance().integerConstants["MIN_BRANCHES_PER_STREET_RUN"];
        maxTrans = GameDataManager.Instance().integerConstants["MAX_BRANCHES_PER_STREET_RUN"];
        numBridges = UnityEngine.Random.Range(GameDataManager.Instance().integerConstants["MIN_BRIDGES_PER_STREET_RUN"], GameDataManager.Instance().integerConstants["MAX_BRIDGES_PER_STREET_RUN"] + 1);
        bridgeLength = UnityEngine.Random.Range(GameDataManager.Instance().integerConstants["MIN_BRIDGE_LENGTH_PER_STREET_RUN"], GameDataManager.Instance().integerConstants["MAX_BRIDGE_LENGTH_PER_STREET_RUN"] + 1);
        lengths = new Dictionary<int, List<int>>();
        transitions = new List<int>();
        bridges = new Dictionary<int, Bridge>();
        gates = new List<int>();
        chunks = new List<int>();
        preloadedObstacleDict = new Dictionary<string, UnityEngine.GameObject>();
        numTrans = UnityEngine.Random.Range(minTrans, maxTrans + 1);
        // Number of blocks between forks. For example, 2000 rows with 3 forks gives 2000 / 20 / 4
        // = 25 blocks, so fullRowChunk becomes 500 rows.
        transGap = runLength / 20 / (numTrans + 1);
        for (int i = 0; i < numTrans; i++)
            lengths[i] = new List<int>();
        van = (VanDriver)UnityEngine.Object.FindObjectOfType(typeof(VanDriver));
        fullRowChunk = transGap * blockLength;
        // Minimum row gap after a fork: two blocks, or 40 rows when blockLength is 20.
        minRowChunk = blockLength * 2;
        if (!GameSceneRoot.instance.getLastLevelInfo().isBoss)
        {
            if (NeedsDrivingTutorial())
            {
                // GenerateTutorialRunData has no yield before its final yield break, so
                // StartCoroutine runs it to completion here and map exists before GenerateRunData
                // runs next.
                StartCoroutine_Auto(GenerateTutorialRunData(0));
                SpeedMeter.GetInstance().SetMaxCap(99);
                // Keeps the tutorial rows (map is not erased) and starts normal generation half a
                // block past the last tutorial pattern row, assuming one block per pattern.
                GenerateRunData(false, false, GameDataManager.Instance().tutorialPatternList.Count * blockLength + blockLength / 2);
            }
            else
            {
                // GenerateChunks also completes synchronously. It must run first because
                // GenerateRunData reads chunks[0], transitions and bridges.
                StartCoroutine_Auto(GenerateChunks(blankStart));
                GenerateRunData(false, true, blankStart);
            }
            instance.setPauseStateOnCars(true);
        }
        else
        {
            // Boss levels generate no map, so the transition obstacle is removed here.
            UnityEngine.Object.Destroy(transitionObstacle);
        }
        // Iterating a Transform enumerates its direct children only.
        foreach (UnityEngine.Transform obj in preloadedObstacleParent)
        {
            if (!preloadedObstacleDict.ContainsKey(obj.gameObject.name))
            {
                preloadedObstacleDict.Add(obj.gameObject.name, obj.gameObject);
            }
        }
    }

    public virtual void Update()
    {
        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.P))
            BroadcastMessage("TogglePaused", UnityEngine.SendMessageOptions.DontRequireReceiver);
        else if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.C))
            clearNextRows(10);
    }

    public virtual bool NeedsDrivingTutorial()
    {
        // The tutorial runs when the option is switched on, or when Driving_Tutorial_Complete
        // reads 1. Its default is 1, so a save without that key also gets the tutorial.
        // AdvanceTutorial writes 0 to both keys when the tutorial finishes.
        bool needsTutorial = SaveDataManager.Instance.GetSavedInt("Options_Tutorial_On", 0) == 1;
        if (!needsTutorial)
        {
            needsTutorial = SaveDataManager.Instance.GetSavedInt("Driving_Tutorial_Complete", 1) == 1;
        }

        return needsTutorial;
    }

    public virtual void ClearTutorialStep()
    {
        CombatHUD.Instance().StopTutorial();
    }

    public virtual void AdvanceTutorial()
    {
        // Called once per newly entered block while a step is active, so each block advances one
        // tutorial step.
        currentTutorialStep++;
		UnityEngine.Debug.Log("currentTutorialStep: " + currentTutorialStep);
        
        if (currentTutorialStep >= GameDataManager.Instance().tutorialDataList.Count)
        {
            // Past the last step: the tutorial ends, the completion flags are saved, and speed
            // drain, the speed cap and steering are restored to normal play.
            currentTutorialStep = -1;
            SaveDataManager.Instance.SetSavedInt("Driving_Tutorial_Complete", 0);
            SaveDataManager.Instance.SetSavedInt("Options_Tutorial_On", 0);
            SaveDataManager.Instance.Save();
            SpeedMeter.instance.AllowDrain(true);
            SpeedMeter.GetInstance().SetMaxCap(0);
            VanController.Instance.isSteeringLocked = false;
            VanController.Instance.triggerTutorialClearOnSwipe = false;
            VanController.Instance.triggerTutorialClearOnTap = false;
            CombatHUD.Instance().StopTutorial();
        }
        else
        {
			VanDriver.Instance.TakeSnapshot();
            SpeedMeter.instance.AllowDrain(false);
            // Restores normal time in case an earlier step slowed or paused it.
            UnityEngine.Time.timeScale = 1f;
            TutorialData data = (TutorialData)GameDataManager.Instance().tutorialDataList[currentTutorialStep];
            currentTutorialCanPause = data.pauseToPreventFailure;

            CombatHUD.Instance().DisplayTutorial(data.pointerType);

            // forceLane is 1-based with 0 meaning no forced lane, so a value of 2 moves the van to
            // lane index 1.
            if (data.forceLane > 0)
                VanController.Instance.MoveToLane(data.forceLane - 1);

            VanController.Instance.isSteeringLocked = true;
            // Steering stays locked for lockControlsTime seconds. After that, the tutorial is
            // cleared by a swipe for SWIPE steps and by a tap for every other pointer type.
            StartCoroutine(ReleaseSteeringLock(data.lockControlsTime));
            VanController.Instance.triggerTutorialClearOnSwipe = data.pointerType == TutorialType.SWIPE;
            VanController.Instance.triggerTutorialClearOnTap = !(data.pointerType == TutorialType.SWIPE);
        }
    }

    public virtual IEnumerator ReleaseSteeringLock(float timeRemaining)
    {
        yield return new UnityEngine.WaitForSeconds(timeRemaining);
        VanController.Instance.isSteeringLocked = false;
    }

    public virtual IEnumerator StartGeneration()
    {
		generatingInitialMap = true;
        player = PlayerDataFunctions.instance.gameObject;
        currentBlocks = new List<LevelBlock>();
        currentBranches = new Queue<LevelBranch>();
        // Each initial block is awaited together with its obstacle population (blocking = true),
        // so rowCounter advances in block order before the next block is placed.
        for (int i = 0; i < 3; i++)
            yield return StartCoroutine(AddBlock(!GameSceneRoot.instance.getLastLevelInfo().isBoss, true, false));
		generatingInitialMap = false;
        
        // Started by name so it can be stopped by name. After five seconds it destroys the wire
        // piece if that piece still exists.
        StartCoroutine("RemoveWireBit");
    }

    public virtual IEnumerator RemoveWireBit()
    {
        yield return new UnityEngine.WaitForSeconds(5);
        if (wireToVanPiece != null)
            UnityEngine.Object.Destroy(wireToVanPiece.gameObject);
    }

    public virtual void forceInTransitionObstacle()
    {
        quickTransitionPiece.SetActive(true);
        // Places the quick transition piece 20 units ahead of the van along the world Z axis, and
        // stops AddBlock from adding further blocks.
        quickTransitionPiece.transform.position = VanController.Instance.transform.position + new UnityEngine.Vector3(0.0f, 0.0f, 20.0f);
        hasAddedFinalBlock = true;
    }

    public virtual void forceInTransitionBlock(int blocksFromEndToAddItAt)
    {
        UnityEngine.Debug.LogError("We're forcing in the transition piece!");
        UnityEngine.Debug.Log("blockPool.Count = " + blockPool.Count);
        hasAddedFinalBlock = true;
        done = true;
        LevelBlock blockToUse = transitionBlock;
        // Lowers the step-back count until it fits the list. For example, with 3 blocks and a
        // request of 5, it logs twice and settles on 3, which picks index 0.
        for (; currentBlocks.Count - blocksFromEndToAddItAt < 0 && blocksFromEndToAddItAt > 0; blocksFromEndToAddItAt--)
            UnityEngine.Debug.Log("Not enough blocks to go back: " + blocksFromEndToAddItAt + " blocks");
        if (currentBlocks.Count > 0 && null != currentBlocks[currentBlocks.Count - blocksFromEndToAddItAt])
        {
            LevelBlock prevBlock = currentBlocks[currentBlocks.Count - blocksFromEndToAddItAt];
            // Unparents each child before Destroy, because Destroy is deferred and childCount
            // would otherwise not drop. This removes whatever was chained after the chosen block.
            while (prevBlock.endPoint.childCount > 0)
            {
                UnityEngine.Transform childToRemove = prevBlock.endPoint.GetChild(prevBlock.endPoint.childCount - 1);
                childToRemove.parent = null;
                UnityEngine.Object.Destroy(childToRemove.gameObject);
            }

            // The transition block is not added to any pool. It is reused by position only, and
            // genNewMap can detach it again.
            blockToUse.transform.position = prevBlock.endPoint.position;
            blockToUse.transform.parent = prevBlock.endPoint;
            blockToUse.transform.localEulerAngles = UnityEngine.Vector3.zero;
        }
        else
        {
            UnityEngine.Debug.Log("Positioning new level block at zero");
            blockToUse.transform.position = UnityEngine.Vector3.zero;
        }
        currentBlocks.Add(blockToUse);
        currentBlocks[currentBlocks.Count - 1].gameObject.SetActive(true);
        if (null != currentBlocks[currentBlocks.Count - 1] && currentBlocks[currentBlocks.Count - 1].endPoint.childCount > 1)
        {
            UnityEngine.Debug.LogError("WHAT? currentBlocks[currentBlocks.Count-1] = " + currentBlocks[currentBlocks.Count - 1] + ", currentBlocks[currentBlocks.Count-1].endPoint.childCount = " + currentBlocks[currentBlocks.Count - 1].endPoint.childCount);
            // Debug.Break pauses the editor so the unexpected extra child can be inspected.
            UnityEngine.Debug.Break();
        }
    }

    public virtual IEnumerator AddBlock(bool withObstacles, bool blocking, bool inTT)
    {
        // Fork, bridge and gate rows are block-aligned row indices from GenerateChunks, so they
        // only match when a block starts exactly at that rowCounter.
        bool intersection = transitions.Contains(rowCounter);
		bool bridge = bridges.ContainsKey(rowCounter);
        bool gate = gates.Contains(rowCounter);
		// The run ends after the planned number of blocks, at the last map row, or once done is
		// set. Turtle-time blocks and boss levels never end it here.
		bool lastBlock = (!GameSceneRoot.instance.getLastLevelInfo().isBoss) && (blockCounter >= runLength / 20 || rowCounter >= runLength - 1 || done) && !inTT;
        LevelBlock levelBlock = null;
		Side side = new Side();

        if (bridge) {
	        // A bridge row only becomes a bridge when the pool matching its type and side still
	        // has blocks. Otherwise a plain block is placed.
	        List<LevelBlock> poolToCheck = bridges[rowCounter].type == BridgeType.THREE_LANE ? threeLaneBridgePool :  bridges[rowCounter].side == Side.LEFT ? twoLaneBridgeLeftPool : twoLaneBridgeRightPool;
        	bridge = poolToCheck.Count > 0;
        	side = bridges[rowCounter].side;
        }

		if (intersection)
            intersection = branchPool.Count > 0;
        if (lastBlock)
			bridge = false;
		if (bridge && intersection)
            UnityEngine.Debug.LogError("This SHOULD NEVER HAPPEN");
        if (hasAddedFinalBlock)
            yield break;
        
        // New pieces hang off the previous block's endPoint. Connectors and gates inserted below
        // each move this attachment point forward to their own endPoint.
        UnityEngine.Transform newBlockParent = null;
        if (currentBlocks.Count > 0 && null != currentBlocks[currentBlocks.Count - 1])
            newBlockParent = currentBlocks[currentBlocks.Count - 1].endPoint;

		// Leaving a bridge, whether to a normal block or to the final block, inserts the end
		// connector that matches the bridge just driven before anything else.
		if ((!bridge || lastBlock) && wasLastBlockBridge) {
        	BridgeConnector bridgeEndPiece = lastBridge.type == BridgeType.THREE_LANE ? threeLaneBridgeEnd : lastBridge.side == Side.LEFT ? twoLaneBridgeLeftEnd : twoLaneBridgeRightEnd;
			bridgeEndPiece.gameObject.SetActive(true);
			bridgeEndPiece.transform.position = newBlockParent.position;
			bridgeEndPiece.transform.parent = newBlockParent;
			bridgeEndPiece.transform.localEulerAngles = UnityEngine.Vector3.zero;
			newBlockParent = bridgeEndPiece.endPoint;
		}

        // Gates take the first pooled gate and sit between any bridge end connector and the next
        // bridge start connector.
        if (gate && null != newBlockParent && gatePool.Count > 0) {
        	Gate currGate = gatePool[0];
        	gatePool.Remove(currGate);
        	currGate.transform.position = newBlockParent.position;
			currGate.transform.parent = newBlockParent;
			currGate.transform.localEulerAngles = UnityEngine.Vector3.zero;
			currGate.gameObject.SetActive(true);
			newBlockParent = currGate.endPoint;
        }

		// A start connector is placed only on the first bridge block. lastBridge then keeps the
		// bridge's type and side for the blocks that follow and for the end connector.
		if (bridge && !wasLastBlockBridge) {
        	BridgeConnector bridgeStartPiece = bridges[rowCounter].type == BridgeType.THREE_LANE ? threeLaneBridgeStart : bridges[rowCounter].side == Side.LEFT ? twoLaneBridgeLeftStart : twoLaneBridgeRightStart;
			bridgeStartPiece.gameObject.SetActive(true);
			bridgeStartPiece.transform.position = newBlockParent.position;
			bridgeStartPiece.transform.parent = newBlockParent;
			bridgeStartPiece.transform.localEulerAngles = UnityEngine.Vector3.zero;
			
			newBlockParent = bridgeStartPiece.endPoint;
			lastBridge = bridges[rowCounter];
		}

		List<LevelBlock> bridgePool = lastBridge.type == BridgeType.THREE_LANE ? threeLaneBridgePool : lastBridge.side == Side.LEFT ? twoLaneBridgeLeftPool : twoLaneBridgeRightPool;
        // The final block is the transition block. It is not added to currentBlocks, gets no
        // obstacles and does not increase blockCounter.
        if (lastBlock)
        {
            hasAddedFinalBlock = true;
            levelBlock = transitionBlock;
            if (null != newBlockParent)
            {
                levelBlock.transform.position = newBlockParent.position;
                levelBlock.transform.parent = newBlockParent;
                levelBlock.transform.localEulerAngles = UnityEngine.Vector3.zero;
            }
            else
                levelBlock.transform.position = UnityEngine.Vector3.zero;
            levelBlock.gameObject.SetActive(true);
            yield break;
        }

        if (intersection && blockPool.Count > 0 && !GameSceneRoot.instance.getLastLevelInfo().isBoss)
        {
            // The fork takes a random pooled branch, and a random plain block is put on its main
            // exit. The side exits stay empty until OnBranchTaken moves that block there.
            LevelBranch branch = branchPool[UnityEngine.Random.Range(0, branchPool.Count)];
            branchPool.Remove(branch);
            if (null != newBlockParent)
            {
                branch.transform.position = newBlockParent.position;
                branch.transform.parent = newBlockParent;
                branch.transform.localEulerAngles = UnityEngine.Vector3.zero;
            }
            else
                branch.transform.position = UnityEngine.Vector3.zero;
            branch.gameObject.SetActive(true);
            if (branch.main != null)
            {
                levelBlock = blockPool[UnityEngine.Random.Range(0, blockPool.Count)];
                blockPool.Remove(levelBlock);
                levelBlock.transform.position = branch.main.position;
                levelBlock.transform.parent = branch.main;
                levelBlock.transform.localEulerAngles = UnityEngine.Vector3.zero;
                currentBlocks.Add(levelBlock);
                currentBlocks[currentBlocks.Count - 1].gameObject.SetActive(true);
            }

            currentBranches.Enqueue(branch);
        }
		else if (bridge && bridgePool.Count > 0 && !GameSceneRoot.instance.getLastLevelInfo().isBoss) {
			levelBlock = bridgePool[UnityEngine.Random.Range(0, bridgePool.Count)];
			bridgePool.Remove(levelBlock);
			if (null != newBlockParent) {
				levelBlock.transform.position = newBlockParent.position;
				levelBlock.transform.parent = newBlockParent;
				levelBlock.transform.localEulerAngles = UnityEngine.Vector3.zero;
			}
			else
				levelBlock.transform.position = UnityEngine.Vector3.zero;
			
			currentBlocks.Add(levelBlock);
			currentBlocks[currentBlocks.Count - 1].gameObject.SetActive(true);
			if (null != currentBlocks[currentBlocks.Count - 1] && currentBlocks[currentBlocks.Count - 1].endPoint.childCount > 1) {
				UnityEngine.Debug.LogError("WHAT?");
				UnityEngine.Debug.Break();
			}
		}
        else
        {
            levelBlock = blockPool[UnityEngine.Random.Range(0, blockPool.Count)];
            blockPool.Remove(levelBlock);
            if (null != newBlockParent)
            {
                levelBlock.transform.position = newBlockParent.position;
                levelBlock.transform.parent = newBlockParent;
                levelBlock.transform.localEulerAngles = UnityEngine.Vector3.zero;
            }
            else
                levelBlock.transform.position = VanController.Instance.transform.position;
            
            currentBlocks.Add(levelBlock);
            currentBlocks[currentBlocks.Count - 1].gameObject.SetActive(true);
            if (null != currentBlocks[currentBlocks.Count - 1] && currentBlocks[currentBlocks.Count - 1].endPoint.childCount > 1)
            {
                UnityEngine.Debug.LogError("WHAT?");
                UnityEngine.Debug.Break();
            }
        }

        // Reset hittable state and rowPosition before obstacles are attached. genNewMap later
        // rewinds rowCounter to rowPosition to refill the block from the same row.
        currentBlocks[currentBlocks.Count - 1].BroadcastMessage("ResetHittableState", UnityEngine.SendMessageOptions.DontRequireReceiver);
        currentBlocks[currentBlocks.Count - 1].rowPosition = rowCounter;
        if (withObstacles)
            if (blocking)
                yield return StartCoroutine("AddObstaclesToBlock", currentBlocks[currentBlocks.Count - 1]);
            else
                StartCoroutine("AddObstaclesToBlock", currentBlocks[currentBlocks.Count - 1]);
		if (bridge)
			currentBlocks[currentBlocks.Count - 1].ShiftObstacles(lastBridge.side);
		wasLastBlockBridge = bridge;
        blockCounter++;
    }

    public virtual IEnumerator AddObstaclesToBlock(LevelBlock block)
    {
        // While this flag is set, genNewMap waits before clearing and regenerating.
        addingObstaclesToBlock = true;
        UnityEngine.GameObject obstacle = null;
        bool isBridge = block.isBridge;
        RemoveObstaclesFromBlock(block);
        // Out of map rows: turtle time wraps to row 0, a normal map resumes from the saved
        // normalRowCounter, and when that is 0 the run is marked done.
        if (rowCounter >= map.Count) {
	        if (turtleTime) {
        		rowCounter = 0;
        		normalRowCounter = 0;
	        } else if (normalRowCounter != 0) {
        		rowCounter = normalRowCounter;
        		normalRowCounter = 0;
        	} else {
	            addingObstaclesToBlock = false;    
	            done = true;
	            yield break;
			}
        }

        foreach (UnityEngine.Transform trans in block.obstaclesHigh)
        {
            if (rowCounter >= map.Count) {
                UnityEngine.Debug.LogError("This is bad!");
                UnityEngine.Debug.Break();
            }

            if (trans == null)
            {
                UnityEngine.Debug.LogError("Killing AddObstaclesToBlock co-routine because something destroyed trans, make sure that things continue to generate after this");
                addingObstaclesToBlock = false;
                // A slot destroyed while population was running ends this coroutine one frame
                // later with no more rows used.
                yield return null;
                yield break;
            }

            // Obstacle mounts come from ObjectRecycler, and RemoveObstaclesFromBlock releases them
            // back.
            obstacle = ObjectRecycler.Fetch(obstacleMountObj, trans.position, UnityEngine.Quaternion.identity);
            if (null != obstacle)
            {
                obstacle.transform.parent = trans;
                obstacle.transform.localPosition = UnityEngine.Vector3.zero;
                // On bridge blocks, pit and hole fills in the map row get a "_bridge" suffix in
                // place, so the bridge variant is used for that row.
                if (isBridge && map[rowCounter] != null && map[rowCounter].lanes != null) {
                    for (int i = 0; i < 3; i++) {
                        if (map[rowCounter].lanes[i] != null && map[rowCounter].lanes[i].fillType != null) {
                            if (map[rowCounter].lanes[i].fillType.StartsWith("pit_") || map[rowCounter].lanes[i].fillType.StartsWith("hole_")) {
                                map[rowCounter].lanes[i].fillType += "_bridge";
                            }
                        }
                    }
                }

                ((RowObstacle)obstacle.GetComponent(typeof(RowObstacle))).Setup(map[rowCounter], block.laneShift, rowCounter);
                // rowCounter only advances when a mount was fetched, so a slot without a mount
                // does not use a map row.
                rowCounter++;
            }
            // Attaches one slot per frame to spread the work across frames.
            yield return null;
        }


        addingObstaclesToBlock = false;
    }

    public virtual void OnBlockEntered(LevelBlock levelBlock)
    {
        // Entering the same block again does not advance the tutorial a second time.
        if (currentTutorialStep > -1 && levelBlock != lastEnteredBlock) {
            AdvanceTutorial();
        }
        lastEnteredBlock = levelBlock;
        // Keeps at least three blocks alive, and leaves the chain untouched while genNewMap is
        // rebuilding it.
        if (currentBlocks.Count < 3 || generatingNewMap)
            return;
        // Each RemoveBlock drops the oldest block and appends a new one, so the list length stays
        // the same while the entered block moves to index 0.
        while (currentBlocks[0] != levelBlock)
            RemoveBlock();
        if (shouldCleanUpBranch)
        {
            shouldCleanUpBranch = false;
            StartCoroutine(RemoveBranch(3.0f));
        }
    }

    public virtual void RemoveBlock()
    {
        LevelBlock block = currentBlocks[0];
        currentBlocks.Remove(block);
        if (block.endPoint != null)
        {
            // Moves the next block's chain under this generator so that deactivating the removed
            // block does not deactivate the blocks after it.
            foreach (UnityEngine.Transform trans in block.endPoint)
            {
                if (trans != null && this != null)
                {
                    trans.parent = this.transform;
                }
            }
        }
        RemoveObstaclesFromBlock(block);
        if (null != block)
        {
            block.gameObject.SetActive(false);
            // Bridge blocks are used once. Only plain blocks go back to blockPool.
            if (!block.isBridge)
            	blockPool.Add(block);
        }
        // Every removal is followed by a non-blocking AddBlock. In turtle time the inTT flag keeps
        // that block from ending the run.
        StartCoroutine_Auto(AddBlock(!GameSceneRoot.instance.getLastLevelInfo().isBoss, false, turtleTime));
    }

    public virtual IEnumerator RemoveBranch(float delay)
    {
        // Returns at once when no fork is queued, without waiting for the delay.
        if (currentBranches.Count == 0)
            yield break;
        yield return new UnityEngine.WaitForSeconds(delay);
        LevelBranch lastIntersection = currentBranches.Dequeue();
        if (null != lastIntersection)
        {
            if (null != lastIntersection.main)
            {
                // The exits' blocks are moved under the generator before the branch is
                // deactivated, so the road after the fork stays active.
                foreach (UnityEngine.Transform child in lastIntersection.main)
                {
                    child.parent = this.transform;
                }
            }
            if (null != lastIntersection.left)
            {
                foreach (UnityEngine.Transform child in lastIntersection.left)
                {
                    child.parent = this.transform;
                }
            }
            if (null != lastIntersection.right)
            {
                foreach (UnityEngine.Transform child in lastIntersection.right)
                {
                    child.parent = this.transform;
                }
            }
            lastIntersection.gameObject.SetActive(false);
            branchPool.Add(lastIntersection);
            lastIntersection = null;
		}
        shouldCleanUpBranch = false;
    }

    public virtual void RemoveObstaclesFromBlock(LevelBlock block)
    {
        if (block == null)
            return;

        // Each child of obstacleParent is a slot whose own children are obstacles. Each obstacle
        // is cleaned up and released to the recycler.
        foreach (UnityEngine.Transform obs in block.obstacleParent)
        {
            foreach (UnityEngine.Transform child in obs)
            {
                RowObstacle script = (RowObstacle)child.GetComponent(typeof(RowObstacle));
                if (null != script)
                    script.Cleanup(false);
                ObjectRecycler.Release(script.gameObject);
            }
        }
    }

    public virtual void ScrambleObstaclePatterns(List<LevelBlock> blocks, List<int> patternLengths)
    {
        int index = 0;
        // Both passes start blankAfterTurn slots into the first block, which skips the blank rows
        // GenerateRunData leaves after a fork.
        int blocksIndex = blankAfterTurn;
        List<List<RowObstacle>> patterns = new List<List<RowObstacle>>();
        for (int i = 0; i < patternLengths.Count; i++)
        {
            int num = patternLengths[i];
            patterns.Add(new List<RowObstacle>());
            // Gathers obstacles slot by slot and rolls over to the next block when the slot index
            // reaches that block's obstaclesHigh.Count.
            for (int j = 0; j < num; j++)
            {
                patterns[i].Add((RowObstacle)blocks[index].obstaclesHigh[blocksIndex].GetComponentInChildren(typeof(RowObstacle)));
                blocksIndex++;
                if (blocksIndex >= blocks[index].obstaclesHigh.Count)
                {
                    index++;
                    blocksIndex = 0;
                }
            }
        }
        blocksIndex = blankAfterTurn;
        index = 0;
        // Writes the groups back in reverse order. For example, with lengths [3,5] and
        // blankAfterTurn 2, slots 2–4 and 5–9 become the 5-row group in slots 2–6 and the 3-row
        // group in slots 7–9.
        for (int i = patterns.Count - 1; i >= 0; i--)
        {
            List<RowObstacle> pattern = patterns[i];
            for (int j = 0; j < pattern.Count; j++)
            {
                if (null != pattern[j])
                {
                    pattern[j].transform.parent = blocks[index].obstaclesHigh[blocksIndex];
                    pattern[j].transform.localPosition = UnityEngine.Vector3.zero;
                }
                blocksIndex++;
                if (blocksIndex >= blocks[index].obstaclesHigh.Count)
                {
                    index++;
                    blocksIndex = 0;
                }
            }
        }
    }

    public virtual void OnBranchTaken(LevelBranch branch, UnityEngine.Transform direction)
    {
        // Drops the block before the fork. Like every RemoveBlock, this also chains a new block.
        RemoveBlock();
        LevelBlock newChild = branch.main.GetComponentInChildren<LevelBlock>();
        // When a side exit is taken, the block on main is moved onto that exit.
        if (direction != branch.main)
        {
            newChild.transform.position = direction.position;
            newChild.transform.parent = direction;
            newChild.transform.localEulerAngles = UnityEngine.Vector3.zero;
            // Obstacle patterns in the first two blocks are reordered only when this fork has an
            // entry in lengths.
            if (currentBlocks.Count > 1 && lengths.ContainsKey(turnCounter))
            {
                List<LevelBlock> twoBlocks = new List<LevelBlock>();
                twoBlocks.Add(currentBlocks[0]);
                twoBlocks.Add(currentBlocks[1]);
                ScrambleObstaclePatterns(twoBlocks, lengths[turnCounter]);
            }
        }
        // BroadcastMessage without options requires a receiver somewhere under the moved block.
        newChild.BroadcastMessage("ConfirmPositions");
        turnCounter++;
        // The fork is cleaned up by the next OnBlockEntered, three seconds after that block is
        // entered.
        shouldCleanUpBranch = true;
        VanController.Instance.OnLeaveTurnArea();
    }

    public virtual void OnBranchNotTaken()
    {
        turnCounter++;
    }

    public virtual PatternData GetTutorialPattern(int index)
    {
        return (PatternData)GameDataManager.Instance().tutorialPatternList[index];
    }

    public virtual IEnumerator GenerateTutorialRunData(int blank)
    {
		LevelGenerator og = this;
        // Adds 200 rows so the tutorial patterns fit ahead of normal generation.
        runLength += 200;
        map = new List<Row>(runLength);
        for (int rowIndex = 0; rowIndex < runLength; rowIndex++)
            map.Add(new Row());
        
        int[] nextLaneMarkers = null;
        int patternSumLength = 20;
        int currentStep = 0;
        string[] rampItemGroup = GameDataManager.Instance().stringConstants["RAMP_OBJECT_GROUP_TO_TRIGGER_AIR_PATTERN"].Split(new char[] {','});
        int rowsBetweenAirPatternAndRamp = GameDataManager.Instance().integerConstants["ROWS_BETWEEN_AIR_PATTERN_AND_RAMP"];
        PatternData airPattern = null;
        int airPatternStep = 0;
        
        int i = blank;
        while (currentStep < GameDataManager.Instance().tutorialPatternList.Count && i < runLength)
        {
            PatternData nextPattern = GetTutorialPattern(currentStep);
            // TUTORIAL_TURN_AT_STEP is 1-based. The fork is placed at the next multiple of 20
            // strictly after i: both i = 47 and i = 40 give 60.
            if (GameDataManager.Instance().integerConstants["TUTORIAL_TURN_AT_STEP"] == currentStep + 1) {
                // add in a transition point.
                int adjustedIndex = i;
                adjustedIndex = adjustedIndex / patternSumLength * patternSumLength + patternSumLength;
                UnityEngine.Debug.LogError("Trying to add transition at: " + adjustedIndex);
                transitions.Add(adjustedIndex);
                chunks.Add(adjustedIndex);
            }
            currentStep++;
            // A missing pattern still counts as a step, so it cannot shift the fork step.
            if (null == nextPattern)
                continue;
            nextLaneMarkers = new int[3];
            
            foreach (PatternRowData row in nextPattern.rows)
            {
                if (i >= runLength) {
                    break;
                }
                
                CellData[] cells = row.cells;
                
                Row insertRow = new Row();  
                
                for (int j = 0; j < cells.Length; j++) {
                    if (null != cells[j] && og.arrayOfStringsContainsString(rampItemGroup, cells[j].objectName)) {
                        // A ramp cell picks an air pattern for that lane, with lanes counted from
                        // 1. The step starts negative so the air rows begin after the configured
                        // gap. With a gap of 3, the ramp row is step -3 and air row 0 lands three
                        // rows later.
                        airPattern = GetWeightedAirPattern(j + 1, false);
                        airPatternStep = -GameDataManager.Instance().integerConstants["ROWS_BETWEEN_AIR_PATTERN_AND_RAMP"];
                    }
                }
                CellData[] airCells = (null != airPattern && airPatternStep > -1 && airPatternStep < airPattern.rows.Count) ? airPattern.rows[airPatternStep].cells : null;
                
                for (int j = 0; j < cells.Length; j++)
                {
                    
                    if (null != airCells && null != airCells[j]) {
                        if (null == insertRow.lanes[j]) insertRow.lanes[j] = new Cell();
                        insertRow.lanes[j].airFillType = GetWeightedObstacleFromGroup(airCells[j].objectName);
                    }
                    if (null == cells[j])
                    {
                        continue;
                    }
                    if (null == insertRow.lanes[j]) insertRow.lanes[j] = new Cell();
                    string moveMark = cells[j].moveMark;
                    string enemyId = cells[j].enemyId;
                    string objName = cells[j].objectName;
                    // An "end" mark stores the row index for its lane, and a later "start" cell in
                    // the same lane records that row as its endPoint.
                    if (moveMark == "end")
                    {
                        nextLaneMarkers[j] = i;
                    }
                    else if (moveMark == "start")
                    {
                        insertRow.lanes[j].startPoint = i;
                        insertRow.lanes[j].endPoint = nextLaneMarkers[j];
                        
                    }
                    else
                        insertRow.lanes[j].fillType = GetWeightedObstacleFromGroup(objName);
                    if (enemyId != null) {
                        insertRow.lanes[j].enemyType = GetWeightedObstacleFromGroup(enemyId);
                        
                    }
                }

                map[i] = insertRow;
                i++;
                airPatternStep++;
            }
            
        }
        yield break;
    }

    public virtual IEnumerator GenerateChunks(int blank)
    {
		chunks = new List<int>();
        List<int> skip = new List<int>();
        Dictionary<BridgeType, int> bridgeTypeCounts = new Dictionary<BridgeType, int>();
        bridgeTypeCounts[BridgeType.TWO_LANE] = 0;
        bridgeTypeCounts[BridgeType.THREE_LANE] = 0;
    
        // Forks go at every fullRowChunk for i from 1 up to numTrans. Those rows are also
        // marked so bridges and gates stay off them.
        for (int i = 1; i <= numTrans; i++)
        {
            // For example, with fullRowChunk 500 and three forks, the fork rows are 500, 1000 and
            // 1500.
            transitions.Add(i * fullRowChunk);
            chunks.Add(i * fullRowChunk);
            skip.Add(i * fullRowChunk);
        }

        // Each bridge type is used at most once, so no more bridges are placed than there are types.
        for (int i = 0; i < numBridges && i < bridgeTypeCounts.Count; i++) {
        	 Bridge selectedBridge = new Bridge();

        	 // Redraws the type until it finds one not yet used, which is why the loop above stops
        	 // once every type has been placed.
        	 do {
        	 	 float typeSelector = UnityEngine.Random.value;
        	 	 selectedBridge.type = typeSelector <= 0.5f ? BridgeType.THREE_LANE : BridgeType.TWO_LANE;
        	 } while (bridgeTypeCounts[selectedBridge.type] > 0);
        	 bridgeTypeCounts[selectedBridge.type]++;
        	 // The integer range has a single value, so the bridge length in blocks equals the
        	 // type's integer value.
        	 selectedBridge.length = UnityEngine.Random.RandomRange((int)selectedBridge.type, (int)selectedBridge.type + 1);
        	 // Three-lane bridges always use LEFT. Two-lane bridges pick a side at random.
        	 selectedBridge.side = selectedBridge.type == BridgeType.THREE_LANE ? Side.LEFT : UnityEngine.Random.value <= 0.5f ? Side.LEFT : Side.RIGHT;
        	 List<int> possiblePositions = null;
        	 
			// possiblePositions is rebuilt for each fork, so only the last fork's scan survives.
			// The skip pass below then removes the rows excluded by earlier forks.
			foreach (int transition in transitions) {
				possiblePositions = new List<int>();
				for (int j = blockLength; j < runLength; j += blockLength) {
					// Rules out start rows whose bridge would reach the fork or start within
					// minRowChunk after it. For a 500-row fork and a 40-row bridge, 480–520 are
					// excluded while 460 and 540 stay.
					if (j < transition - (selectedBridge.length * blockLength) + 1 || j > transition + minRowChunk - 1) {
						if (j < runLength - selectedBridge.length + 1 && !skip.Contains(j)) {
							possiblePositions.Add(j);
						} else {
							skip.Add(j);
						}
					} else {
						skip.Add(j);
					}

					// A gate may go minRowChunk rows after a fork, at a chunk boundary.
					if (j == transition + minRowChunk && UnityEngine.Random.value < GameDataManager.Instance().floatConstants["GATE_CHANCE_PER_CHUNK"]) {
						gates.Add(j);
						skip.Add(j);
						if (!chunks.Contains(j))
							chunks.Add(j);
					}
				}
			}


        	 foreach (int position in skip) {
        	 	 possiblePositions.Remove(position);
        	 }

        	 if (possiblePositions.Count <= 0) {
        	 	// If no start row is left, no more bridges are placed.
        	 	break;
        	 }
        	 selectedBridge.position = possiblePositions[UnityEngine.Random.Range(0, possiblePositions.Count)];
        	 // Marks rows from 20 before the bridge to 20 after its end, so any later bridge keeps
        	 // that gap.
        	 for (int j = selectedBridge.position - 20; j < selectedBridge.position + selectedBridge.length * blockLength + 20; j++) {
        	 	 skip.Add(j);
        	 }

        	 if (UnityEngine.Random.value < GameDataManager.Instance().floatConstants["GATE_CHANCE_PER_BRIDGE"]) {
        	 	 // A gate on a bridge sits on the bridge's start row, in front of the start
        	 	 // connector.
        	 	 gates.Add(selectedBridge.position);
				 skip.Add(selectedBridge.position + selectedBridge.length * blockLength + 20);
			 }

             bridges[selectedBridge.position] = selectedBridge;
			if (!chunks.Contains(selectedBridge.position))
				chunks.Add(selectedBridge.position);
			// Both bridge ends become chunk boundaries, so patterns do not run across the
			// transition onto or off the bridge.
			if (!chunks.Contains(selectedBridge.position + selectedBridge.length * blockLength))
				chunks.Add(selectedBridge.position + selectedBridge.length * blockLength);
		}
		chunks.Sort();
    	yield break;
    }

    public virtual void GenerateRunData(bool turtleTime, bool shouldEraseMap, int blank)
    {
		LevelGenerator og = this;
        int turns = 0;
        float SSIMovingAverage = GameDataManager.Instance().floatConstants["ORB_GENERATION_MOVING_AVERAGE_SPEED"];
        float numberOfOrbsMeanPerRow = GameDataManager.Instance().GetLinearInterpolationForConstant("AVERAGE_ORBS_PER_ROW_BY_DIFFICULTY", GameSceneRoot.instance.gameDifficultyLevel);
		float averageSpawnRate = numberOfOrbsMeanPerRow;
        float SSITargetError = GameDataManager.Instance().floatConstants["ORB_GENERATION_MAX_ADDITIONAL_PERCENT"];
        string orbObjectGroup = GameDataManager.Instance().stringConstants["ORB_GENERATION_OBJECT_GROUP"];
        string[] rampItemGroup = GameDataManager.Instance().stringConstants["RAMP_OBJECT_GROUP_TO_TRIGGER_AIR_PATTERN"].Split(new char[] {','});
        int rowsBetweenAirPatternAndRamp = GameDataManager.Instance().integerConstants["ROWS_BETWEEN_AIR_PATTERN_AND_RAMP"];
        PatternData airPattern = null;
        int airPatternStep = 0;
        int index = 0;
        // blocksIndex is the number of rows left before the next chunk boundary. For example, with
        // blank 2 and a first boundary at 460, it starts at 458.
        int blocksIndex = blank;
        if (blocksIndex >= chunks[0])
            blocksIndex = chunks[0];
        else
            blocksIndex = chunks[0] - blank;
        int[] nextLaneMarkers = null;
        PatternData nextPattern = null;
        string levelAreaGroupName = null;
        int chunkChooser = ttCounter;
        // Only turtle-time maps use a named pattern group, "easy" on the first and "normal" after.
        // Normal maps match patterns whose groupName is null.
        if (chunkChooser == 1)
            levelAreaGroupName = "easy";
        else
            levelAreaGroupName = "normal";
        if (!turtleTime)
            levelAreaGroupName = null;

        // Erase the map?
        if (shouldEraseMap) {
            map = new List<Row>(runLength);
            for (int i = 0; i < runLength; i++)
                map.Add(new Row());
        }

        for (int i = blank; i < runLength; )
        {
            bool bridgeRow = false;
            bool twoLaneBridge = false;
            // At a chunk boundary, the next boundary is measured from the current row. After the
            // last boundary, a full fork gap is used.
            if (blocksIndex <= 0)
            {
                index++;
                if (index < chunks.Count)
                    blocksIndex = chunks[index] - i;
                else
                    blocksIndex = fullRowChunk;
                // After a fork, blankAfterTurn rows are left as they are, so the road just past
                // the turn is empty.
                if (transitions.Contains(i))
                {
                    turns++;
                    blocksIndex -= blankAfterTurn;
                    i += blankAfterTurn;
                }
            }

            foreach (System.Collections.Generic.KeyValuePair<int, Bridge> pair in bridges) {
            	Bridge bridge = pair.Value;
            	// A row is on a bridge when it lies between the bridge's start row and its end row
            	// (start plus length × blockLength), end excluded.
            	if (bridge.position <= i && i < bridge.position + bridge.length * blockLength) {
            		bridgeRow = true;
            		if (bridge.type == BridgeType.TWO_LANE)
            			twoLaneBridge = true;
            		break;
            	}
            }
            PatternData nextRow = GetWeightedPattern(currentLevel, turtleTime, blocksIndex, twoLaneBridge, levelAreaGroupName);
            // No pattern fits in fewer than 3 remaining rows, or none matched, so this row is left
            // empty and the loop moves on one row.
            if (nextRow == null) {
            	i++;
                blocksIndex--;
            } else {
                nextLaneMarkers = new int[3];
                for (int rowStep = 0; rowStep < nextRow.rows.Count && i < runLength; rowStep++)
                {
                    CellData[] cells = nextRow.rows[rowStep].cells;
                    Row insertRow = new Row();
                    bool addedCollectable = false;

                    int emptyLanes = 0;
                    for (int j = 0; j < cells.Length; j++)
                    {
                        if (cells[j] == null || cells[j].IsEmpty())
                            emptyLanes++;
                        
                        if (null != cells[j] && cells[j].objectName == "orb") {
                            addedCollectable = true;
                        }
                        if (null != cells[j] && og.arrayOfStringsContainsString(rampItemGroup, cells[j].objectName)) {
                            airPattern = GetWeightedAirPattern(j + 1, turtleTime);
                            airPatternStep = -GameDataManager.Instance().integerConstants["ROWS_BETWEEN_AIR_PATTERN_AND_RAMP"];
                        }
                    }
                    CellData[] airCells = (null != airPattern && airPatternStep > -1 && airPatternStep < airPattern.rows.Count) ? airPattern.rows[airPatternStep].cells : null;
                    
                    if (turtleTime) {
                        // Turtle-time rows get no random orbs, because pFill becomes 0.
                        emptyLanes = 0;
                    }
                    // Per-lane chance chosen so that at least one empty lane gets an orb with
                    // probability p, where p is the mean plus a clamped correction. For example,
                    // with p = 0.3 and two empty lanes, 1 − 0.7^0.5 ≈ 0.163.
                    float pFill = emptyLanes > 0 ? 1 - UnityEngine.Mathf.Pow(1 - (numberOfOrbsMeanPerRow + UnityEngine.Mathf.Clamp(numberOfOrbsMeanPerRow - averageSpawnRate, -SSITargetError, SSITargetError)), 1.0f / emptyLanes) : 0.0f;
                     
                    // Two-lane bridges fill only the first two lanes.
                    int length = !twoLaneBridge ? 3 : 2;
                    for (int j = 0; j < length; j++)
                    {
                        if (null != airCells && null != airCells[j]) {
                            if (null == insertRow.lanes[j]) insertRow.lanes[j] = new Cell();
                            insertRow.lanes[j].airFillType = GetWeightedObstacleFromGroup(airCells[j].objectName);
                        }
                        if (null == cells[j])
                        {
                            if (UnityEngine.Random.Range(0.0f, 1.0f) < pFill) {
                                if (null == insertRow.lanes[j]) insertRow.lanes[j] = new Cell();
                                insertRow.lanes[j].fillType = GetWeightedObstacleFromGroup(orbObjectGroup);
                                addedCollectable = true;
                            }
                            continue;
                        }
						
                        if (null == insertRow.lanes[j]) insertRow.lanes[j] = new Cell();

                        string moveMark = cells[j].moveMark;
                        string enemyId = cells[j].enemyId;
                        string objName = cells[j].objectName;
                        
                        if (moveMark == "end")
                            nextLaneMarkers[j] = i;
                        else if (moveMark == "start" && nextLaneMarkers[j] != 0)
                        {
                            map[nextLaneMarkers[j]].lanes[j].startPoint = i;
                            map[nextLaneMarkers[j]].lanes[j].endPoint = nextLaneMarkers[j];
                            map[nextLaneMarkers[j]].lanes[j].fillType = GetWeightedObstacleFromGroup(objName);
                            if (enemyId != null)
                            {
                                map[nextLaneMarkers[j]].lanes[j].enemyType = GetWeightedObstacleFromGroup(enemyId);
                            }
                        }
                        else
                        {
                            if (cells[j].IsEmpty() && UnityEngine.Random.Range(0.0f, 1.0f) < pFill) {
                                insertRow.lanes[j].fillType = GetWeightedObstacleFromGroup(orbObjectGroup);
                                addedCollectable = true;
                            } else
                                insertRow.lanes[j].fillType = GetWeightedObstacleFromGroup(objName);
                            if (enemyId != null) {
                                insertRow.lanes[j].enemyType = GetWeightedObstacleFromGroup(enemyId);
                            }
                        }
                    }
                    // Exponential moving average of rows with an orb. For example, with a weight
                    // of 0.1, an average of 0.3 and an orb this row, it becomes 0.1 + 0.27 = 0.37.
                    averageSpawnRate = SSIMovingAverage * (addedCollectable ? 1 : 0) + (1 - SSIMovingAverage) * averageSpawnRate;
                    map[i] = insertRow;
                    i++;
                    airPatternStep++;
                }
                // The row budget shrinks by the pattern's full length, even when the run ended
                // partway through it.
                blocksIndex -= nextRow.rows.Count;
            }
        }
    }

    /// <summary>
    /// Exact, case-sensitive match, checked one element at a time.
    /// </summary>
    private bool arrayOfStringsContainsString(string[] arr, string target) {
    	for (int i = 0; i < arr.Length; i++) {
    		if (arr[i].Equals(target)) {
    			return true;
    		}
    	}

    	return false;
    }

    public virtual PatternData GetWeightedPattern(Level area, bool inTurtleTime, int sizeLimit, bool twoLane, string groupName)
    {
        List<float> chunkWeights = new List<float>();
        List<object> chunkOptions = new List<object>();
        foreach (PatternData curr in GameDataManager.Instance().patternDataList)
        {
            bool inArea = false;
            switch (area) {
	        case Level.SHOPPING:
	            inArea = curr.area1;
	            break;
	        case Level.CHINA:
	            inArea = curr.area2;
	            break;
	        case Level.SLUM:
	            inArea = curr.area3;
	            break;
	        default:
	        	break;
	        }
            if (inArea)
            {
                // Turtle time accepts patterns with normalMode false or ttMode true. Normal mode
                // accepts patterns with normalMode true or ttMode false.
                if (inTurtleTime != curr.normalMode || inTurtleTime == curr.ttMode)
                    if (curr.length <= sizeLimit && curr.isTwoLanePattern == twoLane && curr.groupName == groupName)
                    {
                        chunkOptions.Add(curr);
                        chunkWeights.Add(curr.weight);
                    }
            }
        }
        // Returns null before any selection when fewer than 3 rows remain in the chunk.
        return sizeLimit < 3 ? null : (ComplexGuiUtilities.GetWeightedSelection(chunkWeights, chunkOptions) as PatternData);
    }

    public virtual PatternData GetWeightedAirPattern(int laneNum, bool inTurtleTime)
    {
        List<float> chunkWeights = new List<float>();
        List<object> chunkOptions = new List<object>();
        // Lane numbers are 1-based and name the constant that holds the air-pattern group for a
        // ramp in that lane.
        string patternGroupKey = "AIR_PATTERN_RAMP_LANE_" + laneNum.ToString();
        string groupName = GameDataManager.Instance().stringConstants[patternGroupKey];
        foreach (PatternData curr in GameDataManager.Instance().airPatternList)
        {
            if (curr.groupName == groupName)
            {
                if (inTurtleTime != curr.normalMode || inTurtleTime == curr.ttMode)
                {
                    chunkOptions.Add(curr);
                    chunkWeights.Add(curr.weight);
                }
            }
        }
        return (ComplexGuiUtilities.GetWeightedSelection(chunkWeights, chunkOptions) as PatternData);
    }

    public virtual string GetWeightedObstacleFromGroup(string groupName)
    {
        if (null != groupName && GameDataManager.Instance().mapObjectGroups.ContainsKey(groupName))
        {
            // Weights and options are read under the same group key, and the winning entry's
            // prefab name is what gets stored in the map cells.
            List<float> weights = GameDataManager.Instance().mapObjectWeights[groupName] as List<float>;
            List<object> options = (List<object>)GameDataManager.Instance().mapObjectGroups[groupName];
            string prefabName = (ComplexGuiUtilities.GetWeightedSelection(weights, options) as MapObjectData).prefabName;
            return prefabName;
        }
        else
        {
            UnityEngine.Debug.LogError("Could not get object from group " + groupName);
            // A null or unknown group logs an error and leaves the cell's fill as null.
            return null;
        }
    }

    public virtual float GetVanSpeed()
    {
        float cachedSpeed = van.getCurrentSpeed();
        float initialMax = van.getInitialDrivingSpeed();
        // A current speed of zero falls back to the initial driving speed.
        return cachedSpeed != 0 ? cachedSpeed : initialMax;
    }

    public virtual void cleanUpLevel()
    {
        // Destroys both the active blocks and the pooled blocks before the generator object
        // itself.
        foreach (LevelBlock block in currentBlocks)
        {
            if (block != null)
            {
                UnityEngine.Object.Destroy(block.gameObject);
            }
        }

        foreach (LevelBlock block in blockPool)
        {
            if (block != null)
            {
                UnityEngine.Object.Destroy(block.gameObject);
            }
        }

        UnityEngine.Object.Destroy(this.gameObject);
    }

    public virtual void setPauseStateOnCars(bool newState)
    {
        BroadcastMessage("SetPaused", newState, UnityEngine.SendMessageOptions.DontRequireReceiver);
    }

    public virtual IEnumerator genNewMap(bool inTurtleTime, int blank)
    {
		turtleTime = inTurtleTime;
        generatingNewMap = true;
        if (inTurtleTime)
            ttCounter++;
        // Waits for StartGeneration and any running obstacle population, because both advance
        // rowCounter.
        while (generatingInitialMap || addingObstaclesToBlock)
            yield return null;
        
        foreach (LevelBlock block in currentBlocks)
        {
            RemoveObstaclesFromBlock(block);
        }

        if (!hasAddedFinalBlock)
			if (normalRowCounter != -1 && blockCounter >= runLength / 20 && !inTurtleTime) {
		        rowCounter = runLength;
				forceInTransitionBlock(5);
			} else {
				normalRowCounter = rowCounter;
				// Saves the current row, then rewinds to the first active block's row so the
				// existing blocks are refilled from the new map.
				rowCounter = currentBlocks[0].rowPosition;
			}
        else if (inTurtleTime)
        {
            // After the final block was placed, turtle time detaches the transition block,
            // re-enables AddBlock and chains one block with no obstacles.
            transitionBlock.transform.parent = null;
            transitionBlock.transform.position = UnityEngine.Vector3.zero;
            normalRowCounter = rowCounter;
            rowCounter = currentBlocks[0].rowPosition;
            hasAddedFinalBlock = false;
            yield return StartCoroutine(AddBlock(false, false, inTurtleTime));
        }
        
        rowCounter = UnityEngine.Mathf.Clamp(rowCounter, 0, runLength);
        UnityEngine.Resources.UnloadUnusedAssets();
        // Erases and rebuilds map with the new mode before the current blocks are repopulated from
        // rowCounter.
        GenerateRunData(inTurtleTime, true, blank);
        for (int i = 0; i < currentBlocks.Count && !done && !hasAddedFinalBlock; i++)
        {
            LevelBlock block = currentBlocks[i];
            // Stops any non-blocking population started by name, then refills each block in turn.
            StopCoroutine("AddObstaclesToBlock");
            yield return StartCoroutine("AddObstaclesToBlock", block);
			// Each block is expected to use exactly blockLength rows, so rowCounter should stay
			// block-aligned.
			if (rowCounter % blockLength != 0) {
				UnityEngine.Debug.LogError("What the what!? how can this be!?");
				UnityEngine.Debug.Break();
			}
        }
        
        // Puts the van 10 units into the first block, or into the transition block, facing along
        // it. The first `blank` rows are then cleared so the van does not start on an obstacle.
        VanController.Instance.transform.position = hasAddedFinalBlock ? transitionBlock.transform.position + transitionBlock.transform.forward * 10 : currentBlocks[0].transform.position + currentBlocks[0].transform.forward * 10;
        VanController.Instance.transform.rotation = hasAddedFinalBlock ? transitionBlock.transform.rotation : currentBlocks[0].transform.rotation;
        clearNextRows(blank);
        generatingNewMap = false;
    }

    public virtual bool IsNearObstacle(int rowsToCheck)
    {
        bool result;
        if (currentBlocks.Count < 1 || VanController.Instance == null)
            return false;
        else {
	        // Only the van's current lane in the first active block is checked.
	        int laneNum = VanController.Instance.getCurrentLane();
	        result = currentBlocks[0].CheckObstacles(rowsToCheck, laneNum);
	    }
        return result;
    }

    public virtual void clearNextRows(int rowsToClear) {
        clearNextRows(rowsToClear, false);
    }

    public virtual void clearNextRows(int rowsToClear, bool clearRamps)
    {
        // Clears the same number of rows in each of the first two blocks, and does nothing with
        // fewer than two blocks.
        if (currentBlocks.Count >= 2)
        {
        	currentBlocks[0].ClearObstacles(rowsToClear, clearRamps);
        	currentBlocks[1].ClearObstacles(rowsToClear, clearRamps);
        }
    }

}

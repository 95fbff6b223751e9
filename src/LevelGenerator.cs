/*
 * Builds the play field for the level held by the LevelManager. In scene 2 it sets the
 * LevelChecker's budget and mode flags, then fills a centered grid of MapBlocks with sequential
 * IDs, then asks the LevelManager to load the tools. The flags must be in place before
 * LevelChecker.Start reads them to pick its objective texts.
 */
using UnityEngine;

public class LevelGenerator : MonoBehaviour {
	public string mapName, mapDesc, mapCreator;
	public int mapSizeX, mapSizeY;
	public int source; //0 - PlayGame , 1 - Studio, 2 - UCreated, 3 - UGallery

	public GameObject objMapGround;
	public GameObject objMapBlock;
	GameObject objMapBlock_R;
	
	void Start () {
		LoadLevel();
	}

	private void LoadLevel () {
		LevelManager thisLevel = GameObject.Find("LevelManager(Clone)").GetComponent<LevelManager>();
		LevelChecker gameController = GameObject.Find("Game Controller").GetComponent<LevelChecker>();

		mapName = thisLevel.levelName;
		mapDesc = thisLevel.levelDesc;
		mapCreator = thisLevel.levelCreator;
		mapSizeX = thisLevel.levelSizeX;
		mapSizeY = thisLevel.levelSizeY;
		source = thisLevel.mainSource;

		// Only scene 2 configures the LevelChecker. The four listed tutorial names take precedence
		// over source 0, source 1 means testing, and sources 2 and 3 are user-created.
		if (Application.loadedLevel == 2) {
			gameController.tScore = thisLevel.levelBudget;
			if (mapName == "01_T" || mapName == "02_T" || mapName == "03_T" || mapName == "04_T") {
				gameController.isTutorial = true;
			}
			if (source == 0 && !gameController.isTutorial) {
				gameController.isGeneric = true;
			}
			if (source == 1) {
				gameController.isTesting = true;
			}
			if (source == 2 || source == 3) {
				gameController.isGeneric = true;
				gameController.isUCreated = true;
			}
		}
		
		int blockID = 0;

		// Integer division centers the grid: a width of 5 gives x from -2 to 2, and a width of 4
		// gives -2 to 1. IDs run with y innermost, so blockID = x * mapSizeY + y, and in a 3x4 map
		// the block at x 1, y 2 gets 6.
		for (int x = 0; x < mapSizeX; x++) {
			for (int y = 0; y < mapSizeY; y++) {
				objMapBlock_R = Instantiate(objMapBlock, new Vector3(x-mapSizeX/2, 0f, y-mapSizeY/2), Quaternion.identity) as GameObject;
				objMapBlock_R.transform.SetParent(objMapGround.transform);
				MapBlock thisBlock = objMapBlock_R.GetComponent<MapBlock>();
				thisBlock.blockID = blockID;
				blockID ++;
			}
		}
		
		// The editor scene or a testing LevelManager loads tools for editing from the name plus
		// .xml. Otherwise the argument depends on source: the bare name for 0, the name plus .xml
		// for 1 and 3, and an empty string for 2.
		if (Application.loadedLevel == 1 || thisLevel.isTesting) {
			thisLevel.LoadToolsToLevelEditor(mapName + ".xml");
		} else {
			if (source == 0) {
				thisLevel.LoadToolsToLevelPlayer(mapName, source);
			}
			if (source == 1) {
				thisLevel.LoadToolsToLevelPlayer(mapName + ".xml", source);
			}
			if (source == 2) {
				thisLevel.LoadToolsToLevelPlayer(string.Empty, source);
			}
			if (source == 3) {
				thisLevel.LoadToolsToLevelPlayer(mapName + ".xml", source);
			}
		}
	}
}

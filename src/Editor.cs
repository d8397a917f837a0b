/*
 * Builds and edits a puzzle level in the running scene from a Level object that stores one integer
 * block code per cell of an 8 by 8 by 4 grid, lists of star and creatable-block cells, three Coddy
 * start setups and a camera point. Start fills a fresh grid or deserializes a saved one, then
 * InitializeLevel turns every code into a prefab instance with its gameplay scripts off and an
 * EditingBlock plus collider added. The public Create, Delete and Find methods change the Level
 * and the scene objects together, while OnGUI only sets SelectedBlock or writes Level fields.
 * SaveLevel and LoadLevel shift three counters per Coddy by one in opposite directions.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

/// <summary>
/// Attach to the object that should own every placed block: InitializeLevel and CreateBlock parent
/// each block under this transform, and FoundBlockByCoord searches only its direct children.
/// </summary>
public class Editor: MonoBehaviour
{
    /// <summary>
    /// Prefab used for cells coded -1. It is static, so every Editor instance shares it and
    /// reassigns it in Start.
    /// </summary>
    private static GameObject EmptyBlock = null;
    /// <summary>
    /// Fallback prefab for InitializeLevel: used when a code has no case in its switch or the
    /// cached prefab for that case is null, so such a cell still shows up as an object.
    /// </summary>
    private static GameObject ErrorBlock = null;
    /// <summary>
    /// Prefab for the camera start marker; each instance is renamed CameraStartPos so it can be
    /// found and destroyed by name later.
    /// </summary>
    private static GameObject CameraPosition = null;

    /// <summary>
    /// These prefab fields are public, but Start overwrites all three with Resources.Load, so
    /// values assigned in the inspector are replaced once play begins.
    /// </summary>
    public GameObject BlueCoddyStart;
    public GameObject RedCoddyStart;
    public GameObject GreenCoddyStart;

    /// <summary>
    /// One name serves both directions: LoadLevel reads Resources asset Levels/&lt;name&gt;, and
    /// SaveLevel writes Assets\Resources\Levels\&lt;name&gt;.bytes.
    /// </summary>
    public string SelectedLevel = "TestLevel";
    // Это уровень должен быть сгенерирован?
    public bool NewLevel = true;
    // Текущий загруженный уровень.
    public Level CurrentLevel;

    /// <summary>
    /// Palette code set by OnGUI. Block codes equal the cases of the block switch; 1000 to 1002,
    /// 5000, 6000 and 7000 match none of them. Within this class the value is only written and
    /// logged.
    /// </summary>
    public int SelectedBlock = 0;

    // Мировая позиция генерации уровня.
    public Vector3 GeneratedLevelStartPos = new Vector3(-17.7f, -3.646903f, -17.7f);

    /// <summary>
    /// Stars get their own parent instead of the Editor, so FoundBlockByCoord never returns a star
    /// and CreateStar's duplicate scan sees only stars.
    /// </summary>
    private GameObject AllStars;
    /// <summary>
    /// Parent for creatable-block markers, kept apart from both blocks and stars for the same
    /// reason.
    /// </summary>
    private GameObject AllBlocksForCreate;
    /// <summary>
    /// Order matters here: resources are cached before anything reads ResourcesCache, both parent
    /// objects exist before LoadStar and LoadBlockToCreate parent under them, and all prefabs are
    /// loaded before InitializeLevel instantiates them.
    /// </summary>
    private void Start()
    {
        // The block switches, LoadStar and SetlevelBackground all read ResourcesCache fields, so
        // this has to come first.
        ResourcesCache.CacheResources();
        AllStars = new GameObject();
        AllStars.name = "AllStars";
        AllBlocksForCreate = new GameObject();
        AllBlocksForCreate.name = "AllBlocksForCreate";

        // A fresh Level gives CreateNewLevel a Map to fill; on the load path LoadLevel replaces
        // this object with the deserialized one.
        CurrentLevel = new Level();

        // Each load uses an as-cast, so a missing or wrongly typed resource leaves the field null
        // rather than throwing here.
        BlueCoddyStart = Resources.Load("BlueCoddy", typeof(GameObject)) as GameObject;
        RedCoddyStart = Resources.Load("RedCoddy", typeof(GameObject)) as GameObject;
        GreenCoddyStart = Resources.Load("GreenCoddy", typeof(GameObject)) as GameObject;
        EmptyBlock = Resources.Load("LevelBlocks/EmptyBlock", typeof(GameObject)) as GameObject;
        ErrorBlock = Resources.Load("LevelBlocks/ErrorBlock", typeof(GameObject)) as GameObject;
        CameraPosition = Resources.Load("LevelBlocks/CameraStartPos", typeof(GameObject)) as GameObject;
        // Only the load path calls SetlevelBackground, inside LoadLevel; a new level keeps
        // whatever skybox and block colours are current.
        if (NewLevel)
        {
            CreateNewLevel();
        }
        else
        {
            LoadLevel();
        }

        // Runs for both paths, so the scene is always built from CurrentLevel after it is filled.
        InitializeLevel();
    }

    //Создает уровень из массива Map.
    private void InitializeLevel()
    {
        // Visits every cell layer by layer. Map is indexed [x, z, y] while MapCoords holds (i, j,
        // k), so i is x, j is z and k is the height layer; cells holding -2 are empty and make no
        // object.
        for (int y = 0; y < 4; y++)
        {
            for (int x = 0; x < 8; x++)
            {
                for (int z = 0; z < 8; z++)
                {
                    if (CurrentLevel.Map[x, z, y] != -2)
                    {
                        GameObject prefab = null;
                        float Rotate = 0f;

                        // Translates the code into a prefab. Codes 42, 43 and 44 reuse the prefab
                        // of code 41 turned 90, 180 and 270 degrees about Y. Codes 50, 51 and 52
                        // share one prefab, so those variants differ only in the number kept in
                        // Map and on EditingBlock.
                        switch (CurrentLevel.Map[x, z, y])
                        {
                            case -1:
                                {
                                    prefab = EmptyBlock;
                                }
                                break;
                            case 0:
                                {
                                    prefab = ResourcesCache.SimpleBlock;
                                }
                                break;
                            case 1:
                                {
                                    prefab = ResourcesCache.SpikesBlock;
                                }
                                break;
                            case 2:
                                {
                                    prefab = ResourcesCache.A_IFBlock;
                                }
                                break;
                            case 3:
                                {
                                    prefab = ResourcesCache.B_IFBlock;
                                }
                                break;
                            case 4:
                                {
                                    prefab = ResourcesCache.BridgeBlock;
                                }
                                break;
                            case 5:
                                {
                                    prefab = ResourcesCache.SimpleBlock2;
                                }
                                break;
                            case 40:
                                {
                                    prefab = ResourcesCache.PathlessBlock;
                                }
                                break;
                            case 41:
                                {
                                    prefab = ResourcesCache.PathlessBlock2;
                                }
                                break;
                            case 42:
                                {
                                    prefab = ResourcesCache.PathlessBlock2;
                                    Rotate = 90f;
                                }
                                break;
                            case 43:
                                {
                                    prefab = ResourcesCache.PathlessBlock2;
                                    Rotate = 180f;
                                }
                                break;
                            case 44:
                                {
                                    prefab = ResourcesCache.PathlessBlock2;
                                    Rotate = 270f;
                                }
                                break;
                            case 45:
                                {
                                    prefab = ResourcesCache.PathlessBlock3;
                                }
                                break;
                            case 46:
                                {
                                    prefab = ResourcesCache.PathlessBlock4;
                                }
                                break;
                            case 47:
                                {
                                    prefab = ResourcesCache.PathlessBlock5;
                                }
                                break;
                            case 50:
                                {
                                    prefab = ResourcesCache.ElectroBlock;
                                }
                                break;
                            case 51:
                                {
                                    prefab = ResourcesCache.ElectroBlock;
                                }
                                break;
                            case 52:
                                {
                                    prefab = ResourcesCache.ElectroBlock;
                                }
                                break;
                            case 70:
                                {
                                    prefab = ResourcesCache.BluePanel;
                                }
                                break;
                            case 71:
                                {
                                    prefab = ResourcesCache.RedPanel;
                                }
                                break;
                            case 72:
                                {
                                    prefab = ResourcesCache.GreenPanel;
                                }
                                break;
                            case 10:
                                {
                                    prefab = ResourcesCache.BlueTeleport;
                                }
                                break;
                            case 11:
                                {
                                    prefab = ResourcesCache.RedTeleport;
                                }
                                break;
                            case 12:
                                {
                                    prefab = ResourcesCache.GreenTeleport;
                                }
                                break;
                            case 13:
                                {
                                    prefab = ResourcesCache.BreakPointBlock;
                                }
                                break;
                            case 15:
                                {
                                    prefab = ResourcesCache.BlueDoorButton;
                                }
                                break;
                            case 16:
                                {
                                    prefab = ResourcesCache.BlueDoor;
                                }
                                break;
                            case 17:
                                {
                                    prefab = ResourcesCache.RedDoorButton;
                                }
                                break;
                            case 18:
                                {
                                    prefab = ResourcesCache.RedDoor;
                                }
                                break;
                            case 19:
                                {
                                    prefab = ResourcesCache.GreenDoorButton;
                                }
                                break;
                            case 20:
                                {
                                    prefab = ResourcesCache.GreenDoor;
                                }
                                break;
                            case 100:
                                {
                                    prefab = ResourcesCache.BlueFinishBlock;
                                }
                                break;
                            case 101:
                                {
                                    prefab = ResourcesCache.RedFinishBlock;
                                }
                                break;
                            case 102:
                                {
                                    prefab = ResourcesCache.GreenFinishBlock;
                                }
                                break;
                        }
                        // Any code without a case, or a case whose cached prefab is null, ends up
                        // with ErrorBlock here; the null test after it only matters if ErrorBlock
                        // itself failed to load.
                        if (prefab == null)
                        {
                            prefab = ErrorBlock;
                        }

                        if (prefab != null)
                        {
                            // Code 41 and every other unrotated code keep the identity rotation;
                            // only a non-zero yaw builds one with Quaternion.Euler.
                            Quaternion rot = Quaternion.identity;
                            if (Rotate != 0f)
                            {
                                rot = Quaternion.Euler(0f, Rotate, 0f);
                            }
                            // Cells are 3.5 apart on X and Z and 1.8 apart on Y from
                            // GeneratedLevelStartPos. Example: x=2, z=3, y=1 gives (-17.7+7,
                            // -3.646903+1.8, -17.7+10.5) = (-10.7, -1.846903, -7.2).
                            GameObject created = Instantiate(prefab, new Vector3(this.GeneratedLevelStartPos.x + (x * 3.5f), this.GeneratedLevelStartPos.y + (y * 1.8f), this.GeneratedLevelStartPos.z + (z * 3.5f)), rot) as GameObject;
                            // Making the block a direct child of the Editor is what lets
                            // FoundBlockByCoord find it later.
                            created.transform.parent = this.transform;

                            //ГАСИМ ЛИШНИЕ КОМПОНЕНТЫ
                            if (created.GetComponent<GameBlock>() != null)
                            {
                                // Each script is disabled only if the prefab has it, so a block
                                // without any of them passes through untouched; its models and
                                // renderers stay active.
                                created.GetComponent<GameBlock>().enabled = false;
                            }
                            if (created.GetComponent<ElectroBlock>() != null)
                            {
                                created.GetComponent<ElectroBlock>().enabled = false;
                            }
                            if (created.GetComponent<BreakPointBlock>() != null)
                            {
                                created.GetComponent<BreakPointBlock>().enabled = false;
                            }
                            if (created.GetComponent<DoorPanelBlock>() != null)
                            {
                                created.GetComponent<DoorPanelBlock>().enabled = false;
                            }
                            if (created.GetComponent<BridgeBlock>() != null)
                            {
                                created.GetComponent<BridgeBlock>().enabled = false;
                            }

                            //ДОБАВЛЯЕМ В РЕДАКТИРУЕМЫЙ ПРЕФАБ СКРИПТ РЕДАКТИРОВАНИЯ.
                            created.AddComponent<EditingBlock>();
                            // Every block gets the same box collider whatever its prefab looks
                            // like: size 3.5263 by 1.688991 by 3.493665, close to the 3.5 by 1.8
                            // cell pitch, centred 0.866 above the block origin.
                            created.AddComponent<BoxCollider>();
                            created.GetComponent<BoxCollider>().center = new Vector3(0.01043892f, 0.8664582f, 0.02031922f);
                            created.GetComponent<BoxCollider>().size = new Vector3(3.5263f, 1.688991f, 3.493665f);
                            // These coordinates are what FoundBlockByCoord compares, so they must
                            // be the same x, z, y used to index Map above.
                            created.GetComponent<EditingBlock>().BlockCoords = new MapCoords(x, z, y);
                            created.GetComponent<EditingBlock>().BlockType = CurrentLevel.Map[x, z, y];
                            // Sender hands EditingBlock a reference back to this Editor together
                            // with the cell and code.
                            created.GetComponent<EditingBlock>().Sender = this;
                        }
                    }
                }
            }
        }
        // Stars and creatable blocks are rebuilt from the Level lists. The null checks let a Level
        // without these lists still build. LoadStar and LoadBlockToCreate do not add to the lists,
        // because the entries are already in them.
        if (CurrentLevel.Stars != null)
        {
            foreach (MapCoords createdStarCoords in CurrentLevel.Stars)
            {
                LoadStar(createdStarCoords);
            }
        }
        if (CurrentLevel.BlocksForCreation != null)
        {
            foreach (MapCoords createdBlockCoords in CurrentLevel.BlocksForCreation)
            {
                LoadBlockToCreate(createdBlockCoords);
            }
        }
        // Earlier start figures are removed by name before new ones are made. Destroy only takes
        // effect at the end of the frame, so for the rest of this frame an old figure and its
        // replacement coexist.
        Destroy(GameObject.Find("BlueCoddyStart"));
        Destroy(GameObject.Find("RedCoddyStart"));
        Destroy(GameObject.Find("GreenCoddyStart"));
        if (CurrentLevel.BlueCoddy == true)
        {
            // A Coddy stands 1.7869 above its cell's block position. At layer k=0 this gives
            // -3.646903 + 1.7869 = -1.860003, the same height CreateCameraPos stores for the
            // camera.
            Vector3 StartCoddyPos = new Vector3(this.GeneratedLevelStartPos.x + (CurrentLevel.BlueCoddyPosition.i * 3.5f), this.GeneratedLevelStartPos.y + (CurrentLevel.BlueCoddyPosition.k * 1.8f) + 1.7869f, this.GeneratedLevelStartPos.z + (CurrentLevel.BlueCoddyPosition.j * 3.5f));
            var bluecoddy = Instantiate(this.BlueCoddyStart, StartCoddyPos, Quaternion.Euler(0f, CurrentLevel.BlueCoddy_Rotate, 0f)) as GameObject;
            // Disabled, the Coddy behaviour and Animator get no update calls, so the figure
            // neither runs its script nor animates while the level is edited.
            bluecoddy.GetComponent<Coddy>().enabled = false;
            bluecoddy.GetComponent<Animator>().enabled = false;
            // Renaming removes the (Clone) suffix Unity adds on instantiation, so the rotate
            // buttons in OnGUI and the next InitializeLevel can find this figure by its exact
            // name.
            bluecoddy.name = "BlueCoddyStart";
        }
        // The red and green blocks repeat the blue steps with their own position, rotation and
        // name; each figure is created only if its flag is true.
        if (CurrentLevel.RedCoddy == true)
        {
            Vector3 StartCoddyPos = new Vector3(this.GeneratedLevelStartPos.x + (CurrentLevel.RedCoddyPosition.i * 3.5f), this.GeneratedLevelStartPos.y + (CurrentLevel.RedCoddyPosition.k * 1.8f) + 1.7869f, this.GeneratedLevelStartPos.z + (CurrentLevel.RedCoddyPosition.j * 3.5f));
            var redcoddy = Instantiate(this.RedCoddyStart, StartCoddyPos, Quaternion.Euler(0f, CurrentLevel.RedCoddy_Rotate, 0f)) as GameObject;
            redcoddy.GetComponent<Coddy>().enabled = false;
            redcoddy.GetComponent<Animator>().enabled = false;
            redcoddy.name = "RedCoddyStart";
        }
        if (CurrentLevel.GreenCoddy == true)
        {
            Vector3 StartCoddyPos = new Vector3(this.GeneratedLevelStartPos.x + (CurrentLevel.GreenCoddyPosition.i * 3.5f), this.GeneratedLevelStartPos.y + (CurrentLevel.GreenCoddyPosition.k * 1.8f) + 1.7869f, this.GeneratedLevelStartPos.z + (CurrentLevel.GreenCoddyPosition.j * 3.5f));
            var greencoddy = Instantiate(this.GreenCoddyStart, StartCoddyPos, Quaternion.Euler(0f, CurrentLevel.GreenCoddy_Rotate, 0f)) as GameObject;
            greencoddy.GetComponent<Coddy>().enabled = false;
            greencoddy.GetComponent<Animator>().enabled = false;
            greencoddy.name = "GreenCoddyStart";
        }

        // The camera marker is rebuilt straight from the three stored floats, not from a grid
        // cell, so any Y stored in the Level is used as it is.
        Destroy(GameObject.Find("CameraStartPos"));
        Vector3 StartCameraPos = new Vector3(CurrentLevel.CameraLookX, CurrentLevel.CameraLookY, CurrentLevel.CameraLookZ);
        var StartCameraPosition = Instantiate(CameraPosition, StartCameraPos, Quaternion.identity) as GameObject;
        StartCameraPosition.name = "CameraStartPos";
    }
    //Функция для поиска блоков в дочерних блоках.
    public GameObject FoundBlockByCoord(MapCoords FoundingCoors)
    {
        // Linear search over direct children only: children without EditingBlock are skipped, and
        // the first child whose i, j and k all match is returned. After DeleteBlock, or for a cell
        // never filled, the result is null.
        foreach (Transform child in this.transform)
        {
            if ((child.GetComponent<EditingBlock>() != null) && (child.GetComponent<EditingBlock>().BlockCoords.i == FoundingCoors.i) && (child.GetComponent<EditingBlock>().BlockCoords.j == FoundingCoors.j) && (child.GetComponent<EditingBlock>().BlockCoords.k == FoundingCoors.k))
            {
                return child.gameObject;
            }
        }
        return null;
    }
    //Создает новый блок заданного типа по заданным координатам.
    public void CreateBlock(int BlockType, MapCoords CreatedCoords)
    {
        // Map is written before anything is built, so the switch below reads the new code. Code -2
        // only clears the cell in Map and instantiates nothing. An object already standing at the
        // cell is not removed by this method.
        CurrentLevel.Map[CreatedCoords.i, CreatedCoords.j, CreatedCoords.k] = BlockType;

        if (CurrentLevel.Map[CreatedCoords.i, CreatedCoords.j, CreatedCoords.k] != -2)
        {
            GameObject prefab = null;
            float Rotate = 0f;

            // Same code-to-prefab table as in InitializeLevel, and a change to one table has to be
            // made in the other as well. This copy has no ErrorBlock fallback, so only codes
            // listed in its cases yield a prefab.
            switch (CurrentLevel.Map[CreatedCoords.i, CreatedCoords.j, CreatedCoords.k])
            {
                case -1:
                    {
                        prefab = EmptyBlock;
                    }
                    break;
                case 0:
                    {
                        prefab = ResourcesCache.SimpleBlock;
                    }
                    break;
                case 1:
                    {
                        prefab = ResourcesCache.SpikesBlock;
                    }
                    break;
                case 2:
                    {
                        prefab = ResourcesCache.A_IFBlock;
                    }
                    break;
                case 3:
                    {
                        prefab = ResourcesCache.B_IFBlock;
                    }
                    break;
                case 4:
                    {
                        prefab = ResourcesCache.BridgeBlock;
                    }
                    break;
                case 5:
                    {
                        prefab = ResourcesCache.SimpleBlock2;
                    }
                    break;
                case 40:
                    {
                        prefab = ResourcesCache.PathlessBlock;
                    }
                    break;
                case 41:
                    {
                        prefab = ResourcesCache.PathlessBlock2;
                    }
                    break;
                case 42:
                    {
                        prefab = ResourcesCache.PathlessBlock2;
                        Rotate = 90f;
                    }
                    break;
                case 43:
                    {
                        prefab = ResourcesCache.PathlessBlock2;
                        Rotate = 180f;
                    }
                    break;
                case 44:
                    {
                        prefab = ResourcesCache.PathlessBlock2;
                        Rotate = 270f;
                    }
                    break;
                case 45:
                    {
                        prefab = ResourcesCache.PathlessBlock3;
                    }
                    break;
                case 46:
                    {
                        prefab = ResourcesCache.PathlessBlock4;
                    }
                    break;
                case 47:
                    {
                        prefab = ResourcesCache.PathlessBlock5;
                    }
                    break;
                case 50:
                    {
                        prefab = ResourcesCache.ElectroBlock;
                    }
                    break;
                case 51:
                    {
                        prefab = ResourcesCache.ElectroBlock;
                    }
                    break;
                case 52:
                    {
                        prefab = ResourcesCache.ElectroBlock;
                    }
                    break;
                case 70:
                    {
                        prefab = ResourcesCache.BluePanel;
                    }
                    break;
                case 71:
                    {
                        prefab = ResourcesCache.RedPanel;
                    }
                    break;
                case 72:
                    {
                        prefab = ResourcesCache.GreenPanel;
                    }
                    break;
                case 10:
                    {
                        prefab = ResourcesCache.BlueTeleport;
                    }
                    break;
                case 11:
                    {
                        prefab = ResourcesCache.RedTeleport;
                    }
                    break;
                case 12:
                    {
                        prefab = ResourcesCache.GreenTeleport;
                    }
                    break;
                case 13:
                    {
                        prefab = ResourcesCache.BreakPointBlock;
                    }
                    break;
                case 15:
                    {
                        prefab = ResourcesCache.BlueDoorButton;
                    }
                    break;
                case 16:
                    {
                        prefab = ResourcesCache.BlueDoor;
                    }
                    break;
                case 17:
                    {
                        prefab = ResourcesCache.RedDoorButton;
                    }
                    break;
                case 18:
                    {
                        prefab = ResourcesCache.RedDoor;
                    }
                    break;
                case 19:
                    {
                        prefab = ResourcesCache.GreenDoorButton;
                    }
                    break;
                case 20:
                    {
                        prefab = ResourcesCache.GreenDoor;
                    }
                    break;
                case 100:
                    {
                        prefab = ResourcesCache.BlueFinishBlock;
                    }
                    break;
                case 101:
                    {
                        prefab = ResourcesCache.RedFinishBlock;
                    }
                    break;
                case 102:
                    {
                        prefab = ResourcesCache.GreenFinishBlock;
                    }
                    break;
            }
            // Same rule as in InitializeLevel: only a non-zero yaw from codes 42 to 44 builds a
            // rotation.
            Quaternion rot = Quaternion.identity;
            if (Rotate != 0f)
            {
                rot = Quaternion.Euler(0f, Rotate, 0f);
            }
            
            // Same placement formula as InitializeLevel, with i for x, j for z and k for the
            // height layer.
            GameObject created = Instantiate(prefab, new Vector3(this.GeneratedLevelStartPos.x + (CreatedCoords.i * 3.5f), this.GeneratedLevelStartPos.y + (CreatedCoords.k * 1.8f), this.GeneratedLevelStartPos.z + (CreatedCoords.j * 3.5f)), rot) as GameObject;
            created.transform.parent = this.transform;

            //ГАСИМ ЛИШНИЕ КОМПОНЕНТЫ
            if (created.GetComponent<GameBlock>() != null)
            {
                created.GetComponent<GameBlock>().enabled = false;
            }
            if (created.GetComponent<ElectroBlock>() != null)
            {
                created.GetComponent<ElectroBlock>().enabled = false;
            }
            if (created.GetComponent<BreakPointBlock>() != null)
            {
                created.GetComponent<BreakPointBlock>().enabled = false;
            }
            if (created.GetComponent<DoorPanelBlock>() != null)
            {
                created.GetComponent<DoorPanelBlock>().enabled = false;
            }
            if (created.GetComponent<BridgeBlock>() != null)
            {
                created.GetComponent<BridgeBlock>().enabled = false;
            }

            //ДОБАВЛЯЕМ В РЕДАКТИРУЕМЫЙ ПРЕФАБ СКРИПТ РЕДАКТИРОВАНИЯ.
            created.AddComponent<EditingBlock>();
            // Collider and EditingBlock are set up exactly as in InitializeLevel, so blocks placed
            // while editing match blocks loaded from the Level.
            created.AddComponent<BoxCollider>();
            created.GetComponent<BoxCollider>().center = new Vector3(0.01043892f, 0.8664582f, 0.02031922f);
            created.GetComponent<BoxCollider>().size = new Vector3(3.5263f, 1.688991f, 3.493665f);
            created.GetComponent<EditingBlock>().BlockCoords = new MapCoords(CreatedCoords.i, CreatedCoords.j, CreatedCoords.k);
            // BlockType comes from the argument, which equals the value just stored in Map.
            created.GetComponent<EditingBlock>().BlockType = BlockType;
            created.GetComponent<EditingBlock>().Sender = this;
        }
    }

    /// <summary>
    /// Rebuilds a star marker for an entry already in CurrentLevel.Stars, so unlike CreateStar it
    /// neither checks for duplicates nor adds to the list. Stars sit 2.1 above the cell's block
    /// position and 0.1821 further along Z.
    /// </summary>
    private void LoadStar(MapCoords CreatedStarCoords)
    {
            GameObject created = Instantiate(ResourcesCache.StarObject, new Vector3(this.GeneratedLevelStartPos.x + (CreatedStarCoords.i * 3.5f), this.GeneratedLevelStartPos.y + (CreatedStarCoords.k * 1.8f) + 2.1f, this.GeneratedLevelStartPos.z + (CreatedStarCoords.j * 3.5f) + 0.1821f), Quaternion.identity) as GameObject;
            created.GetComponent<Star>().StarPosition = CreatedStarCoords;
            created.transform.parent = AllStars.transform;
    }
    /// <summary>
    /// Counterpart of LoadStar for creatable-block markers, placed 0.966903 above the cell's block
    /// position and 0.2379 back along Z; the list entry already exists.
    /// </summary>
    private void LoadBlockToCreate(MapCoords CreatedBlockCoords)
    {
            GameObject created = Instantiate(ResourcesCache.BlockToCreationObject, new Vector3(this.GeneratedLevelStartPos.x + (CreatedBlockCoords.i * 3.5f), this.GeneratedLevelStartPos.y + (CreatedBlockCoords.k * 1.8f) + 0.966903f, this.GeneratedLevelStartPos.z + (CreatedBlockCoords.j * 3.5f) - 0.2379f), Quaternion.identity) as GameObject;
            created.GetComponent<BlockToCreation>().BlockPosition = CreatedBlockCoords;
            created.transform.parent = AllBlocksForCreate.transform;
    }
    /// <summary>
    /// Adds a star at a cell only if no marker under AllStars already has those coordinates, so
    /// clicking the same cell again does nothing. The marker and the list entry are added together,
    /// which keeps CurrentLevel.Stars and the AllStars children paired as DeleteStar needs.
    /// </summary>
    public void CreateStar(MapCoords CreatedStarCoords)
    {
        bool IsCreated = false;
        // The scan runs over every child without stopping at the first hit; each child came from
        // StarObject and has a Star component.
        foreach (Transform child in AllStars.transform)
        {
            Star CreatedStar = child.GetComponent<Star>();
            if ((CreatedStar.StarPosition.i == CreatedStarCoords.i) && (CreatedStar.StarPosition.j == CreatedStarCoords.j) && (CreatedStar.StarPosition.k == CreatedStarCoords.k))
            {
                IsCreated = true;
            }
        }
        if (!IsCreated)
        {
            GameObject created = Instantiate(ResourcesCache.StarObject, new Vector3(this.GeneratedLevelStartPos.x + (CreatedStarCoords.i * 3.5f), this.GeneratedLevelStartPos.y + (CreatedStarCoords.k * 1.8f) + 2.1f, this.GeneratedLevelStartPos.z + (CreatedStarCoords.j * 3.5f) + 0.1821f), Quaternion.identity) as GameObject;
            // The list gains the entry only when a new marker is created, so a duplicate click
            // adds nothing to the saved Level.
            CurrentLevel.Stars.Add(CreatedStarCoords);
            created.GetComponent<Star>().StarPosition = CreatedStarCoords;
            created.transform.parent = AllStars.transform;
        }
    }
    /// <summary>
    /// Same duplicate check and paired update as CreateStar, applied to the AllBlocksForCreate
    /// markers and CurrentLevel.BlocksForCreation.
    /// </summary>
    public void CreateBlockForCreate(MapCoords CreatedCoords)
    {
        bool IsCreated = false;
        foreach (Transform child in AllBlocksForCreate.transform)
        {
            BlockToCreation CreatedBlock = child.GetComponent<BlockToCreation>();
            if ((CreatedBlock.BlockPosition.i == CreatedCoords.i) && (CreatedBlock.BlockPosition.j == CreatedCoords.j) && (CreatedBlock.BlockPosition.k == CreatedCoords.k))
            {
                IsCreated = true;
            }
        }
        if (!IsCreated)
        {
            // Uses the same offsets as LoadBlockToCreate, so a created marker and one rebuilt on
            // load sit in the same spot.
            GameObject created = Instantiate(ResourcesCache.BlockToCreationObject, new Vector3(this.GeneratedLevelStartPos.x + (CreatedCoords.i * 3.5f), this.GeneratedLevelStartPos.y + (CreatedCoords.k * 1.8f) + 0.966903f, this.GeneratedLevelStartPos.z + (CreatedCoords.j * 3.5f) - 0.2379f), Quaternion.identity) as GameObject;
            CurrentLevel.BlocksForCreation.Add(CreatedCoords);
            created.GetComponent<BlockToCreation>().BlockPosition = CreatedCoords;
            created.transform.parent = AllBlocksForCreate.transform;
        }
    }
    /// <summary>
    /// Moves the single camera marker to a cell. X and Z are saved from the marker position, but Y
    /// is saved as -1.860003, which equals the marker height only at layer 0. For k=1 the marker
    /// stands at -3.646903 + 1.8 + 1.7869 = -0.060003 while the stored Y stays -1.860003, and
    /// InitializeLevel rebuilds it there.
    /// </summary>
    public void CreateCameraPos(MapCoords CreatedCoords)
    {
        // Only one marker named CameraStartPos is found and removed before the new one is created
        // under the same name.
        Destroy(GameObject.Find("CameraStartPos"));
        Vector3 pos = new Vector3(this.GeneratedLevelStartPos.x + (CreatedCoords.i * 3.5f), this.GeneratedLevelStartPos.y + (CreatedCoords.k * 1.8f) + 1.7869f, this.GeneratedLevelStartPos.z + (CreatedCoords.j * 3.5f));
        var created = Instantiate(CameraPosition, pos, Quaternion.identity) as GameObject;
        created.name = "CameraStartPos";
        CurrentLevel.CameraLookX = pos.x;
        CurrentLevel.CameraLookY = -1.860003f;
        CurrentLevel.CameraLookZ = pos.z;
    }

    /// <summary>
    /// Removes both the scene marker and the list entry for a cell. The marker scan keeps the last
    /// match it sees, while the list scan below settles on the first matching entry.
    /// </summary>
    public void DeleteStar(MapCoords DeletedStarCoords)
    {
        bool IsDeleted = false;
        Transform DeletedChild = null;
        foreach (Transform child in AllStars.transform)
        {
            Star CreatedStar = child.GetComponent<Star>();
            if ((CreatedStar.StarPosition.i == DeletedStarCoords.i) && (CreatedStar.StarPosition.j == DeletedStarCoords.j) && (CreatedStar.StarPosition.k == DeletedStarCoords.k))
            {
                IsDeleted = true;
                DeletedChild = child;
            }
        }
        // When no marker has the coordinates nothing changes; the list is touched only after a
        // marker was found, which relies on markers and entries staying paired.
        if (IsDeleted)
        {
            Destroy(DeletedChild.gameObject);
            // index counts positions up to the first matching entry. Example: Stars = [A, B, C],
            // deleting B: A makes index 0, B makes index 1 and sets Found, C adds nothing, so
            // RemoveAt(1) removes B.
            int index = -1;
            bool Found = false;
            foreach (MapCoords createdStarCoords in CurrentLevel.Stars)
            {
                if (!Found)
                {
                    index++;
                }
                if ((createdStarCoords.i == DeletedStarCoords.i) && (createdStarCoords.j == DeletedStarCoords.j) && (createdStarCoords.k == DeletedStarCoords.k))
                {
                    Found = true;
                }
            }
            CurrentLevel.Stars.RemoveAt(index);
        }
    }

    /// <summary>
    /// Mirrors DeleteStar for creatable-block markers and CurrentLevel.BlocksForCreation, counting
    /// the list index the same way.
    /// </summary>
    public void DeleteBlockForCreate(MapCoords DeletedBlockCoords)
    {
        bool IsDeleted = false;
        Transform DeletedChild = null;
        foreach (Transform child in AllBlocksForCreate.transform)
        {
            BlockToCreation CreatedBlock = child.GetComponent<BlockToCreation>();
            if ((CreatedBlock.BlockPosition.i == DeletedBlockCoords.i) && (CreatedBlock.BlockPosition.j == DeletedBlockCoords.j) && (CreatedBlock.BlockPosition.k == DeletedBlockCoords.k))
            {
                IsDeleted = true;
                DeletedChild = child;
            }
        }
        if (IsDeleted)
        {
            Destroy(DeletedChild.gameObject);
            // As in DeleteStar, index stops increasing once the first entry with equal coordinates
            // is reached.
            int index = -1;
            bool Found = false;
            foreach (MapCoords createdBlockCoords in CurrentLevel.BlocksForCreation)
            {
                if (!Found)
                {
                    index++;
                }
                if ((createdBlockCoords.i == DeletedBlockCoords.i) && (createdBlockCoords.j == DeletedBlockCoords.j) && (createdBlockCoords.k == DeletedBlockCoords.k))
                {
                    Found = true;
                }
            }
            CurrentLevel.BlocksForCreation.RemoveAt(index);
        }
    }
    //Удаляет блок по заданному объекту и его координатам.
    public void DeleteBlock(GameObject DeletingBlock, MapCoords DeleteCoords)
    {
        // The object passed in is destroyed as given; nothing checks that it really stands at
        // DeleteCoords. Setting the cell to -2 marks it empty for InitializeLevel and for the
        // saved Level.
        Destroy(DeletingBlock);
        CurrentLevel.Map[DeleteCoords.i, DeleteCoords.j, DeleteCoords.k] = -2;
    }
    //Сохраняет уровень.
    public void SaveLevel()
    {
        // The FOR, IF-A and IF-B limits of each present Coddy are raised by one for the write
        // only, so the file holds one more than the fields show and LoadLevel takes one off again.
        // Example: FOR shown as 2 is stored as 3 and loads back as 2.
        if (CurrentLevel.BlueCoddy == true)
        {
            CurrentLevel.BlueCoddy_FOR++;
            CurrentLevel.BlueCoddy_IF_A++;
            CurrentLevel.BlueCoddy_IF_B++;
        }
        if (CurrentLevel.RedCoddy == true)
        {
            CurrentLevel.RedCoddy_FOR++;
            CurrentLevel.RedCoddy_IF_A++;
            CurrentLevel.RedCoddy_IF_B++;
        }
        if (CurrentLevel.GreenCoddy == true)
        {
            CurrentLevel.GreenCoddy_FOR++;
            CurrentLevel.GreenCoddy_IF_A++;
            CurrentLevel.GreenCoddy_IF_B++;
        }
        // FileMode.Create replaces an existing file of the same name. The relative path is
        // resolved against the process working directory and points at the folder that LoadLevel
        // reads through Resources.Load.
        FileStream stream = File.Open("Assets\\Resources\\Levels\\" + SelectedLevel + ".bytes", FileMode.Create);
        BinaryFormatter binary = new BinaryFormatter();
        // The whole Level object graph is written, including Map, both coordinate lists, the Coddy
        // data, the camera point and the method flags.
        binary.Serialize(stream, CurrentLevel);

        stream.Close();


        // Lowers the counters back so that OnGUI keeps showing what the user entered. The same
        // flags as before the write decide which Coddies are adjusted.
        if (CurrentLevel.BlueCoddy == true)
        {
            CurrentLevel.BlueCoddy_FOR--;
            CurrentLevel.BlueCoddy_IF_A--;
            CurrentLevel.BlueCoddy_IF_B--;
        }
        if (CurrentLevel.RedCoddy == true)
        {
            CurrentLevel.RedCoddy_FOR--;
            CurrentLevel.RedCoddy_IF_A--;
            CurrentLevel.RedCoddy_IF_B--;
        }
        if (CurrentLevel.GreenCoddy == true)
        {
            CurrentLevel.GreenCoddy_FOR--;
            CurrentLevel.GreenCoddy_IF_A--;
            CurrentLevel.GreenCoddy_IF_B--;
        }
    }
    /// <summary>
    /// Picks a skybox and one tint for both cached block materials from BackGroundType 0 to 4; any
    /// other value leaves the current skybox and colours as they are. Both materials get the same
    /// colour, so every renderer using either of them takes that tint.
    /// </summary>
    private void SetlevelBackground()
    {
        switch (CurrentLevel.BackGroundType)
        {
            case 0:
                {
                    //default
                    RenderSettings.skybox = ResourcesCache.Skybox1;
                    ResourcesCache.BlockMaterial.color = new Color32(255, 255, 255, 255);
                    ResourcesCache.BlockMaterial2.color = new Color32(255, 255, 255, 255);
                }
                break;
            case 1:
                {
                    //morning
                    RenderSettings.skybox = ResourcesCache.Skybox2;
                    ResourcesCache.BlockMaterial.color = new Color32(246, 215, 152, 255);
                    ResourcesCache.BlockMaterial2.color = new Color32(246, 215, 152, 255);
                }
                break;
            case 2:
                {
                    //blue
                    RenderSettings.skybox = ResourcesCache.Skybox3;
                    ResourcesCache.BlockMaterial.color = new Color32(178, 220, 229, 255);
                    ResourcesCache.BlockMaterial2.color = new Color32(178, 220, 229, 255);
                }
                break;
            case 3:
                {
                    //green
                    RenderSettings.skybox = ResourcesCache.Skybox4;
                    ResourcesCache.BlockMaterial.color = new Color32(212, 251, 209, 255);
                    ResourcesCache.BlockMaterial2.color = new Color32(212, 251, 209, 255);
                }
                break;
            case 4:
                {
                    //grey
                    RenderSettings.skybox = ResourcesCache.Skybox5;
                    ResourcesCache.BlockMaterial.color = new Color32(176, 176, 176, 255);
                    ResourcesCache.BlockMaterial2.color = new Color32(176, 176, 176, 255);
                }
                break;
        }
    }
    //Загружает уровень
    private void LoadLevel()
    {
        // Unity exposes a .bytes file in Resources as a TextAsset, which is how the file SaveLevel
        // writes is read back here. If no asset has this name, asset is null and reading bytes
        // throws.
        TextAsset asset = Resources.Load("Levels/" + SelectedLevel) as TextAsset;
        MemoryStream stream = new MemoryStream(asset.bytes);
        BinaryFormatter binary = new BinaryFormatter();
        // The stored object has to be a Level for this cast; the whole CurrentLevel, Map and lists
        // included, is replaced by the file's content.
        CurrentLevel = (Level)binary.Deserialize(stream);
        stream.Close();
        // Takes off the +1 that SaveLevel added to FOR, IF-A and IF-B, but only for each Coddy
        // whose flag is set in the loaded Level.
        if (CurrentLevel.BlueCoddy == true)
        {
            CurrentLevel.BlueCoddy_FOR--;
            CurrentLevel.BlueCoddy_IF_A--;
            CurrentLevel.BlueCoddy_IF_B--;
        }
        if (CurrentLevel.RedCoddy == true)
        {
            CurrentLevel.RedCoddy_FOR--;
            CurrentLevel.RedCoddy_IF_A--;
            CurrentLevel.RedCoddy_IF_B--;
        }
        if (CurrentLevel.GreenCoddy == true)
        {
            CurrentLevel.GreenCoddy_FOR--;
            CurrentLevel.GreenCoddy_IF_A--;
            CurrentLevel.GreenCoddy_IF_B--;
        }
        // Background is applied only after deserialization, because it depends on the loaded
        // BackGroundType.
        SetlevelBackground();
    }
    //Создает новый стандартный уровень.
    private void CreateNewLevel()
    {
        // Clears all 8 by 8 by 4 cells to -2 (empty), then sets every cell of bottom layer y=0 to
        // -1, so a new level starts as a floor of EmptyBlock tiles with nothing above.
        for (int y = 0; y < 4; y++)
        {
            for (int x = 0; x < 8; x++)
            {
                for (int z = 0; z < 8; z++)
                {
                    CurrentLevel.Map[x, z, y] = -2;
                }
            }
        }
        for (int x = 0; x < 8; x++)
        {
            for (int z = 0; z < 8; z++)
            {
                CurrentLevel.Map[x, z, 0] = -1;
            }
        }
    }

    /// <summary>
    /// Immediate-mode GUI: Unity may call this several times per frame and redraws and tests every
    /// control on each call, so each button body runs only on the pass where that button was
    /// clicked. Buttons store a code in SelectedBlock; fields and toggles write straight into
    /// CurrentLevel.
    /// </summary>
    private void OnGUI()
    {
        if (GUI.Button(new Rect(800, 80, 100, 40), "STAR"))
        {
            // 5000, 6000 and 7000 (camera position, further down) are palette codes that no case
            // of the block switch matches.
            SelectedBlock = 5000;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(700, 80, 100, 40), "cr_Block"))
        {
            SelectedBlock = 6000;
            Debug.Log("Selected block to " + SelectedBlock);
        }


        // Each of these buttons stores the code that the block switch maps to the matching prefab,
        // for example 0 for SimpleBlock and 40 for PathlessBlock.
        if (GUI.Button(new Rect(900, 80, 100, 40), "Простой"))
        {
            SelectedBlock = 0;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(900, 120, 100, 40), "Непрох 1"))
        {
            SelectedBlock = 40;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        // Four buttons pick code 41 to 44, the same prefab at 0, 90, 180 and 270 degrees.
        if (GUI.Button(new Rect(900, 170, 100, 40), "Непрох 2 (0)"))
        {
            SelectedBlock = 41;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(900, 220, 100, 40), "Непрох 2 (90)"))
        {
            SelectedBlock = 42;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(900, 270, 100, 40), "Непрох 2 (180)"))
        {
            SelectedBlock = 43;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(900, 320, 100, 40), "Непрох 2 (270)"))
        {
            SelectedBlock = 44;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        // Three buttons give codes 50 to 52, which all place the same prefab and differ only in
        // the stored code.
        if (GUI.Button(new Rect(900, 370, 110, 40), "Электроблок (1)"))
        {
            SelectedBlock = 50;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(900, 420, 110, 40), "Электроблок (2)"))
        {
            SelectedBlock = 51;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(900, 470, 110, 40), "Электроблок (3)"))
        {
            SelectedBlock = 52;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        // This button and the next set codes 45 and 46 without logging them.
        if (GUI.Button(new Rect(900, 570, 110, 40), "Крутилка"))
        {
            SelectedBlock = 45;
        }
        if (GUI.Button(new Rect(900, 670, 110, 40), "Двигалка"))
        {
            SelectedBlock = 46;
        }
        if (GUI.Button(new Rect(1000, 80, 100, 40), "Колья"))
        {
            SelectedBlock = 1;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1100, 80, 100, 40), "A-IF"))
        {
            SelectedBlock = 2;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1200, 80, 100, 40), "B-IF"))
        {
            SelectedBlock = 3;
            Debug.Log("Selected block to " + SelectedBlock);
        }

        // Teleports, door buttons and doors come in blue, red and green, with codes 10 to 12 and
        // 15 to 20.
        if (GUI.Button(new Rect(900, 0, 100, 30), "Синий телепорт"))
        {
            SelectedBlock = 10;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1000, 0, 100, 30), "Красный телепорт"))
        {
            SelectedBlock = 11;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1100, 0, 100, 30), "Зеленый телепорт"))
        {
            SelectedBlock = 12;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1200, 0, 100, 30), "Синяя кнопка"))
        {
            SelectedBlock = 15;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1200, 30, 100, 30), "Синяя дверь"))
        {
            SelectedBlock = 16;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1300, 0, 100, 30), "Красная кнопка"))
        {
            SelectedBlock = 17;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1300, 30, 100, 30), "Красная дверь"))
        {
            SelectedBlock = 18;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1400, 0, 100, 30), "Зеленая кнопка"))
        {
            SelectedBlock = 19;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1400, 30, 100, 30), "Зеленая дверь"))
        {
            SelectedBlock = 20;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        // Code 7000 matches no block case.
        if (GUI.Button(new Rect(800, 30, 100, 30), "Позиция камеры"))
        {
            SelectedBlock = 7000;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        // Finish blocks use codes 100 to 102 for blue, red and green.
        if (GUI.Button(new Rect(900, 30, 100, 30), "Синий финиш"))
        {
            SelectedBlock = 100;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1000, 30, 100, 30), "Красный финиш"))
        {
            SelectedBlock = 101;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1100, 30, 100, 30), "Зеленый финиш"))
        {
            SelectedBlock = 102;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1100, 600, 100, 30), "Синяя панель"))
        {
            SelectedBlock = 70;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1200, 600, 100, 30), "Красная панель"))
        {
            SelectedBlock = 71;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1300, 600, 100, 30), "Зеленая панель"))
        {
            SelectedBlock = 72;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1100, 700, 100, 30), "Мостик"))
        {
            SelectedBlock = 4;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1200, 700, 100, 30), "Простой блок 2"))
        {
            SelectedBlock = 5;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1300, 700, 100, 30), "BreakPoint"))
        {
            SelectedBlock = 13;
            Debug.Log("Selected block to " + SelectedBlock);
        }
        if (GUI.Button(new Rect(1400, 700, 100, 30), "Телик"))
        {
            SelectedBlock = 47;
            Debug.Log("Selected block to " + SelectedBlock);
        }

        // The black tint applies to every control drawn after this point in the pass; the later
        // assignments of the same colour do not change it.
        GUI.color = Color.black;
        if (GUI.Button(new Rect(1100, 140, 300, 40), "Синий Coddy"))
        {
            // 1000, 1001 and 1002 select the blue, red and green Coddy; no case of the block
            // switch matches them.
            SelectedBlock = 1000;
        }
        if (GUI.Button(new Rect(1400, 140, 200, 40), "Синий Coddy Rotate"))
        {
            // Rotation only acts once a figure named BlueCoddyStart exists. The angle grows by 90
            // per click without wrapping (90, 180, 270, 360, 450), which Quaternion.Euler turns
            // into the same four headings.
            if (GameObject.Find("BlueCoddyStart") != null)
            {
                CurrentLevel.BlueCoddy_Rotate += 90;
                GameObject.Find("BlueCoddyStart").transform.rotation = Quaternion.Euler(0f, CurrentLevel.BlueCoddy_Rotate, 0f);
            }
        }
        GUI.color = Color.black;
        GUI.Label(new Rect(1100, 200, 100, 40), "MAIN Max16");
        // Because the text is rebuilt from the stored int on every pass, input that does not parse
        // disappears on the next pass: typing 5a into a field showing 5 keeps 5. Clearing a field
        // stores 0, and typing 12 after that gives 012, which parses to 12.
        string TempstrMain1 = CurrentLevel.BlueCoddy_Main.ToString();
        // The maximum length of 200 applies to the text field only. The value is parsed back into
        // an int on every GUI pass; text that is not a number leaves the stored limit as it is.
        int ParsedLimit;
        TempstrMain1 = GUI.TextArea(new Rect(1100, 220, 100, 20), TempstrMain1, 200);
        if (TempstrMain1 != string.Empty)
        {
            // No range is applied: any int that Int32.TryParse accepts, negatives included, is
            // stored, and the Max16 in the label is not checked.
            if (Int32.TryParse(TempstrMain1, out ParsedLimit) && ParsedLimit != CurrentLevel.BlueCoddy_Main)
            {
                CurrentLevel.BlueCoddy_Main = ParsedLimit;
            }
        }
        else
        {
            // An empty field always maps to 0, so the field shows 0 again on the next pass.
            CurrentLevel.BlueCoddy_Main = 0;
        }
        GUI.color = Color.black;
        GUI.Label(new Rect(1200, 200, 100, 40), "Proc1");
        string TempstrMain2 = CurrentLevel.BlueCoddy_Proc1.ToString();
        TempstrMain2 = GUI.TextArea(new Rect(1200, 220, 100, 20), TempstrMain2, 200);
        if (TempstrMain2 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain2, out ParsedLimit) && ParsedLimit != CurrentLevel.BlueCoddy_Proc1)
            {
                CurrentLevel.BlueCoddy_Proc1 = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.BlueCoddy_Proc1 = 0;
        }
        GUI.color = Color.black;
        GUI.Label(new Rect(1300, 200, 100, 40), "Proc2");
        string TempstrMain3 = CurrentLevel.BlueCoddy_Proc2.ToString();
        TempstrMain3 = GUI.TextArea(new Rect(1300, 220, 100, 20), TempstrMain3, 200);
        if (TempstrMain3 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain3, out ParsedLimit) && ParsedLimit != CurrentLevel.BlueCoddy_Proc2)
            {
                CurrentLevel.BlueCoddy_Proc2 = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.BlueCoddy_Proc2 = 0;
        }
        GUI.color = Color.black;
        GUI.Label(new Rect(1400, 200, 100, 40), "Proc3");
        string TempstrMain4 = CurrentLevel.BlueCoddy_Proc3.ToString();
        TempstrMain4 = GUI.TextArea(new Rect(1400, 220, 100, 20), TempstrMain4, 200);
        if (TempstrMain4 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain4, out ParsedLimit) && ParsedLimit != CurrentLevel.BlueCoddy_Proc3)
            {
                CurrentLevel.BlueCoddy_Proc3 = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.BlueCoddy_Proc3 = 0;
        }
        GUI.color = Color.black;
        GUI.Label(new Rect(1100, 240, 100, 40), "IF-A");
        // IF-A, IF-B and FOR show the in-memory values, which are one lower than the numbers in
        // the saved file; see SaveLevel.
        string TempstrMain5 = CurrentLevel.BlueCoddy_IF_A.ToString();
        TempstrMain5 = GUI.TextArea(new Rect(1100, 260, 100, 20), TempstrMain5, 200);
        if (TempstrMain5 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain5, out ParsedLimit) && ParsedLimit != CurrentLevel.BlueCoddy_IF_A)
            {
                CurrentLevel.BlueCoddy_IF_A = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.BlueCoddy_IF_A = 0;
        }
        GUI.color = Color.black;
        GUI.Label(new Rect(1200, 240, 100, 40), "IF-B");
        string TempstrMain6 = CurrentLevel.BlueCoddy_IF_B.ToString();
        TempstrMain6 = GUI.TextArea(new Rect(1200, 260, 100, 20), TempstrMain6, 200);
        if (TempstrMain6 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain6, out ParsedLimit) && ParsedLimit != CurrentLevel.BlueCoddy_IF_B)
            {
                CurrentLevel.BlueCoddy_IF_B = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.BlueCoddy_IF_B = 0;
        }
        GUI.Label(new Rect(1300, 240, 100, 40), "FOR");
        string TempstrMain7 = CurrentLevel.BlueCoddy_FOR.ToString();
        TempstrMain7 = GUI.TextArea(new Rect(1300, 260, 100, 20), TempstrMain7, 200);
        if (TempstrMain7 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain7, out ParsedLimit) && ParsedLimit != CurrentLevel.BlueCoddy_FOR)
            {
                CurrentLevel.BlueCoddy_FOR = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.BlueCoddy_FOR = 0;
        }














        // The red and green sections repeat the blue layout 150 pixels lower each, with codes 1001
        // and 1002 and their own Level fields.
        if (GUI.Button(new Rect(1100, 290, 300, 40), "Красный Coddy"))
        {
            SelectedBlock = 1001;
        }
        if (GUI.Button(new Rect(1400, 290, 200, 40), "Красный Coddy Rotate"))
        {
            if (GameObject.Find("RedCoddyStart") != null)
            {
                // Same unwrapped 90-degree steps as for the blue figure, applied only when
                // RedCoddyStart exists.
                CurrentLevel.RedCoddy_Rotate += 90;
                GameObject.Find("RedCoddyStart").transform.rotation = Quaternion.Euler(0f, CurrentLevel.RedCoddy_Rotate, 0f);
            }
        }
        GUI.Label(new Rect(1100, 350, 100, 40), "MAIN");
        string TempstrMain11 = CurrentLevel.RedCoddy_Main.ToString();
        TempstrMain11 = GUI.TextArea(new Rect(1100, 370, 100, 20), TempstrMain11, 200);
        if (TempstrMain11 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain11, out ParsedLimit) && ParsedLimit != CurrentLevel.RedCoddy_Main)
            {
                CurrentLevel.RedCoddy_Main = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.RedCoddy_Main = 0;
        }
        GUI.color = Color.black;
        GUI.Label(new Rect(1200, 350, 100, 40), "Proc1");
        string TempstrMain12 = CurrentLevel.RedCoddy_Proc1.ToString();
        TempstrMain12 = GUI.TextArea(new Rect(1200, 370, 100, 20), TempstrMain12, 200);
        if (TempstrMain12 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain12, out ParsedLimit) && ParsedLimit != CurrentLevel.RedCoddy_Proc1)
            {
                CurrentLevel.RedCoddy_Proc1 = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.RedCoddy_Proc1 = 0;
        }
        GUI.color = Color.black;
        GUI.Label(new Rect(1300, 350, 100, 40), "Proc2");
        string TempstrMain13 = CurrentLevel.RedCoddy_Proc2.ToString();
        TempstrMain13 = GUI.TextArea(new Rect(1300, 370, 100, 20), TempstrMain13, 200);
        if (TempstrMain13 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain13, out ParsedLimit) && ParsedLimit != CurrentLevel.RedCoddy_Proc2)
            {
                CurrentLevel.RedCoddy_Proc2 = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.RedCoddy_Proc2 = 0;
        }
        GUI.color = Color.black;
        GUI.Label(new Rect(1400, 350, 100, 40), "Proc3");
        string TempstrMain14 = CurrentLevel.RedCoddy_Proc3.ToString();
        TempstrMain14 = GUI.TextArea(new Rect(1400, 370, 100, 20), TempstrMain14, 200);
        if (TempstrMain14 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain14, out ParsedLimit) && ParsedLimit != CurrentLevel.RedCoddy_Proc3)
            {
                CurrentLevel.RedCoddy_Proc3 = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.RedCoddy_Proc3 = 0;
        }
        GUI.color = Color.black;
        GUI.Label(new Rect(1100, 390, 100, 40), "IF-A");
        string TempstrMain15 = CurrentLevel.RedCoddy_IF_A.ToString();
        TempstrMain15 = GUI.TextArea(new Rect(1100, 410, 100, 20), TempstrMain15, 200);
        if (TempstrMain15 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain15, out ParsedLimit) && ParsedLimit != CurrentLevel.RedCoddy_IF_A)
            {
                CurrentLevel.RedCoddy_IF_A = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.RedCoddy_IF_A = 0;
        }
        GUI.color = Color.black;
        GUI.Label(new Rect(1200, 390, 100, 40), "IF-B");
        string TempstrMain16 = CurrentLevel.RedCoddy_IF_B.ToString();
        TempstrMain16 = GUI.TextArea(new Rect(1200, 410, 100, 20), TempstrMain16, 200);
        if (TempstrMain16 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain16, out ParsedLimit) && ParsedLimit != CurrentLevel.RedCoddy_IF_B)
            {
                CurrentLevel.RedCoddy_IF_B = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.RedCoddy_IF_B = 0;
        }
        GUI.color = Color.black;
        GUI.Label(new Rect(1300, 390, 100, 40), "FOR");
        string TempstrMain17 = CurrentLevel.RedCoddy_FOR.ToString();
        TempstrMain17 = GUI.TextArea(new Rect(1300, 410, 100, 20), TempstrMain17, 200);
        if (TempstrMain17 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain17, out ParsedLimit) && ParsedLimit != CurrentLevel.RedCoddy_FOR)
            {
                CurrentLevel.RedCoddy_FOR = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.RedCoddy_FOR = 0;
        }














        if (GUI.Button(new Rect(1100, 440, 300, 40), "Зеленый Coddy"))
        {
            SelectedBlock = 1002;
        }
        if (GUI.Button(new Rect(1400, 440, 200, 40), "Зеленый Coddy Rotate"))
        {
            if (GameObject.Find("GreenCoddyStart") != null)
            {
                // Same unwrapped 90-degree steps, applied only when GreenCoddyStart exists.
                CurrentLevel.GreenCoddy_Rotate += 90;
                GameObject.Find("GreenCoddyStart").transform.rotation = Quaternion.Euler(0f, CurrentLevel.GreenCoddy_Rotate, 0f);
            }
        }
        // Green limit fields follow the same parse rules as the blue ones: empty gives 0, text
        // that does not parse is dropped on the next pass.
        GUI.Label(new Rect(1100, 500, 100, 40), "MAIN");
        string TempstrMain21 = CurrentLevel.GreenCoddy_Main.ToString();
        TempstrMain21 = GUI.TextArea(new Rect(1100, 520, 100, 20), TempstrMain21, 200);
        if (TempstrMain21 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain21, out ParsedLimit) && ParsedLimit != CurrentLevel.GreenCoddy_Main)
            {
                CurrentLevel.GreenCoddy_Main = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.GreenCoddy_Main = 0;
        }
        GUI.color = Color.black;
        GUI.Label(new Rect(1200, 500, 100, 40), "Proc1");
        string TempstrMain22 = CurrentLevel.GreenCoddy_Proc1.ToString();
        TempstrMain22 = GUI.TextArea(new Rect(1200, 520, 100, 20), TempstrMain22, 200);
        if (TempstrMain22 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain22, out ParsedLimit) && ParsedLimit != CurrentLevel.GreenCoddy_Proc1)
            {
                CurrentLevel.GreenCoddy_Proc1 = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.GreenCoddy_Proc1 = 0;
        }
        GUI.color = Color.black;
        GUI.Label(new Rect(1300, 500, 100, 40), "Proc2");
        string TempstrMain23 = CurrentLevel.GreenCoddy_Proc2.ToString();
        TempstrMain23 = GUI.TextArea(new Rect(1300, 520, 100, 20), TempstrMain23, 200);
        if (TempstrMain23 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain23, out ParsedLimit) && ParsedLimit != CurrentLevel.GreenCoddy_Proc2)
            {
                CurrentLevel.GreenCoddy_Proc2 = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.GreenCoddy_Proc2 = 0;
        }
        GUI.color = Color.black;
        GUI.Label(new Rect(1400, 500, 100, 40), "Proc3");
        string TempstrMain24 = CurrentLevel.GreenCoddy_Proc3.ToString();
        TempstrMain24 = GUI.TextArea(new Rect(1400, 520, 100, 20), TempstrMain24, 200);
        if (TempstrMain24 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain24, out ParsedLimit) && ParsedLimit != CurrentLevel.GreenCoddy_Proc3)
            {
                CurrentLevel.GreenCoddy_Proc3 = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.GreenCoddy_Proc3 = 0;
        }
        GUI.color = Color.black;
        GUI.Label(new Rect(1100, 540, 100, 40), "IF-A");
        string TempstrMain25 = CurrentLevel.GreenCoddy_IF_A.ToString();
        TempstrMain25 = GUI.TextArea(new Rect(1100, 560, 100, 20), TempstrMain25, 200);
        if (TempstrMain25 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain25, out ParsedLimit) && ParsedLimit != CurrentLevel.GreenCoddy_IF_A)
            {
                CurrentLevel.GreenCoddy_IF_A = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.GreenCoddy_IF_A = 0;
        }
        GUI.color = Color.black;
        GUI.Label(new Rect(1200, 540, 100, 40), "IF-B");
        string TempstrMain26 = CurrentLevel.GreenCoddy_IF_B.ToString();
        TempstrMain26 = GUI.TextArea(new Rect(1200, 560, 100, 20), TempstrMain26, 200);
        if (TempstrMain26 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain26, out ParsedLimit) && ParsedLimit != CurrentLevel.GreenCoddy_IF_B)
            {
                CurrentLevel.GreenCoddy_IF_B = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.GreenCoddy_IF_B = 0;
        }
        GUI.Label(new Rect(1300, 540, 100, 40), "FOR");
        string TempstrMain27 = CurrentLevel.GreenCoddy_FOR.ToString();
        TempstrMain27 = GUI.TextArea(new Rect(1300, 560, 100, 20), TempstrMain27, 200);
        if (TempstrMain27 != string.Empty)
        {
            if (Int32.TryParse(TempstrMain27, out ParsedLimit) && ParsedLimit != CurrentLevel.GreenCoddy_FOR)
            {
                CurrentLevel.GreenCoddy_FOR = ParsedLimit;
            }
        }
        else
        {
            CurrentLevel.GreenCoddy_FOR = 0;
        }
        // Each method flag is one button whose label ends in (-) when false and (+) when true;
        // clicking flips the flag. The else-if test is the exact negation of the if test, so
        // exactly one of the two buttons is drawn per flag on each pass.
        if (CurrentLevel.AllowMethod_Forward == false)
        {
            if (GUI.Button(new Rect(10, 880, 130, 20), "Метод прямо (-)"))
            {
                CurrentLevel.AllowMethod_Forward = true;
            }
        }
        else if (CurrentLevel.AllowMethod_Forward == true)
        {
            if (GUI.Button(new Rect(10, 880, 130, 20), "Метод прямо (+)"))
            {
                CurrentLevel.AllowMethod_Forward = false;
            }
        }
        if (CurrentLevel.AllowMethod_Left == false)
        {
            if (GUI.Button(new Rect(140, 880, 130, 20), "Метод налево (-)"))
            {
                CurrentLevel.AllowMethod_Left = true;
            }
        }
        else if (CurrentLevel.AllowMethod_Left == true)
        {
            if (GUI.Button(new Rect(140, 880, 130, 20), "Метод налево (+)"))
            {
                CurrentLevel.AllowMethod_Left = false;
            }
        }
        if (CurrentLevel.AllowMethod_Right == false)
        {
            if (GUI.Button(new Rect(270, 880, 130, 20), "Метод направо (-)"))
            {
                CurrentLevel.AllowMethod_Right = true;
            }
        }
        else if (CurrentLevel.AllowMethod_Right == true)
        {
            if (GUI.Button(new Rect(270, 880, 130, 20), "Метод направо (+)"))
            {
                CurrentLevel.AllowMethod_Right = false;
            }
        }
        if (CurrentLevel.AllowMethod_Sleep == false)
        {
            if (GUI.Button(new Rect(400, 880, 130, 20), "Метод спать (-)"))
            {
                CurrentLevel.AllowMethod_Sleep = true;
            }
        }
        else if (CurrentLevel.AllowMethod_Sleep == true)
        {
            if (GUI.Button(new Rect(400, 880, 130, 20), "Метод спать (+)"))
            {
                CurrentLevel.AllowMethod_Sleep = false;
            }
        }
        if (CurrentLevel.AllowMethod_Jump == false)
        {
            if (GUI.Button(new Rect(530, 880, 130, 20), "Метод прыжок (-)"))
            {
                CurrentLevel.AllowMethod_Jump = true;
            }
        }
        else if (CurrentLevel.AllowMethod_Jump == true)
        {
            if (GUI.Button(new Rect(530, 880, 130, 20), "Метод прыжок (+)"))
            {
                CurrentLevel.AllowMethod_Jump = false;
            }
        }
        if (CurrentLevel.AllowMethod_Use == false)
        {
            if (GUI.Button(new Rect(660, 880, 130, 20), "Метод исп. (-)"))
            {
                CurrentLevel.AllowMethod_Use = true;
            }
        }
        else if (CurrentLevel.AllowMethod_Use == true)
        {
            if (GUI.Button(new Rect(660, 880, 130, 20), "Метод исп. (+)"))
            {
                CurrentLevel.AllowMethod_Use = false;
            }
        }
        if (CurrentLevel.AllowMethod_PickUp == false)
        {
            if (GUI.Button(new Rect(790, 880, 130, 20), "Метод поднять (-)"))
            {
                CurrentLevel.AllowMethod_PickUp = true;
            }
        }
        else if (CurrentLevel.AllowMethod_PickUp == true)
        {
            if (GUI.Button(new Rect(790, 880, 130, 20), "Метод поднять (+)"))
            {
                CurrentLevel.AllowMethod_PickUp = false;
            }
        }
        if (CurrentLevel.AllowMethod_Create == false)
        {
            if (GUI.Button(new Rect(920, 880, 130, 20), "Метод создать (-)"))
            {
                CurrentLevel.AllowMethod_Create = true;
            }
        }
        else if (CurrentLevel.AllowMethod_Create == true)
        {
            if (GUI.Button(new Rect(920, 880, 130, 20), "Метод создать (+)"))
            {
                CurrentLevel.AllowMethod_Create = false;
            }
        }
        // Saves under SelectedLevel on click; SaveLevel has already restored the counters by the
        // time the log line runs.
        if (GUI.Button(new Rect(10, 30, 300, 40), "СОХРАНИТЬ УРОВЕНЬ"))
        {
            SaveLevel();
            Debug.Log("SAVED!!!!");
        }
    }
}

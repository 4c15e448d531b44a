/*
 * Keeps the building grids of the scene in one list and routes placement, replacement and removal
 * of build objects into a grid, found by the matrix id each object carries. Removing an object
 * starts a collapse: pieces resting on it are checked against per-type support rules and are
 * either dropped one storey lower or destroyed, recursing upward through what they carry.
 * Placement switches off the joining geometry between a new piece and its side neighbours. The
 * manager also listens to the save controller, writing one pivot row per grid and one data row per
 * object to the game database, and rebuilding the list from those rows on load.
 */
#region
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Game.BuildSystem;
using Patterns;
using Patterns.Portable;
using Patterns.Portable.Extensions;
using Patterns.Portable.Singletons;
using Patterns.Portable.SQLiteDatabase;
using Patterns.SaveSystems;
using SciptableObjects.Buildings;
using Systems.SoundSystem;
using Game;
using Game.DataBase;
using UnityEngine;
using Object = UnityEngine.Object;
#endregion

namespace Game.BuildSystem.Matrix
{

    public class MatrixManager : SingletonMono<MatrixManager>
    {
        /// <summary>
        /// One storey is three grid cells high on the Y axis; DropDownElement moves an object this
        /// many cells down.
        /// </summary>
        public const int MATRIX_SIZE_Y = 3;
        /// <summary>
        /// World height of one storey; DropDownElement lowers the transform by this much, so three
        /// grid cells match four world units.
        /// </summary>
        public const int WORLD_SIZE_Y  = 4;
        /// <summary>
        /// Grids are looked up by Id with a front-to-back scan, so when two entries share an id
        /// only the first is ever found.
        /// </summary>
        public List<Matrix<BuildObject>> MatrixList = new List<Matrix<BuildObject>>();

   
        /// <summary>
        /// Starts a grid rooted at placeItem, using its Unity instance id as the grid id and
        /// writing the same id back into placeItem.MatrixId so later lookups from that object land
        /// here. No check for an existing grid is made, so calling it twice for one item adds two
        /// entries with the same id.
        /// </summary>
        public Matrix<BuildObject> NewMatrix(BuildData placeItem)
        {
            Matrix<BuildObject> matrix = new Matrix<BuildObject>(placeItem.GetInstanceID(), placeItem, placeItem.transform.rotation);
            Debug.LogWarning("[MatrixManager] Creating New Matrix: " + placeItem.GetInstanceID());
            placeItem.MatrixId = placeItem.GetInstanceID();
            MatrixList.Add(matrix);
            return matrix;
        }

    

        /// <summary>
        /// Linear scan returning the first grid whose Id matches, or null when none does; callers
        /// such as ReplaceElementWith and DeleteElementWithDependencies test for that null.
        /// </summary>
        public Matrix<BuildObject> FindMatrixById(int id)
        {
            for (int i = 0; i < MatrixList.Count; i++)
            {
                if (MatrixList[i].Id == id)
                {
                    return MatrixList.ElementAt(i);
                }
            }

            return null;
        }

        /// <summary>
        /// Primitives spawned by the last Build call, kept statically so the next call can destroy
        /// them and only one preview exists at a time.
        /// </summary>
        private static List<GameObject> debugPrimitives = new List<GameObject>(10);
        /// <summary>
        /// Draws a debug preview with one primitive per non-null cell, the shape picked by
        /// BuildType: walls become spheres, stairs quads, poles cylinders and every other type,
        /// including unknown ones, a cube.
        /// </summary>
        public static void Build<T>(T[][][] matrix) where T : BuildObject
        {
            foreach (GameObject go in debugPrimitives)
            {
                Object.Destroy(go);
            }
            
            // Cleared after destroying so the list holds no references to destroyed objects.
            debugPrimitives.Clear();
            
            for (int z = 0; z < matrix.Length; z++)
                for (int y = 0; y < matrix[z].Length; y++)
                    for (int x = 0; x < matrix[z][y].Length; x++)
                    {
                        GameObject go = default;
                        
                        if (matrix[z][y][x] != null)
                        {
                            switch(matrix[z][y][x].BuildType)
                            {
                                case BuildType.Null :
                                    go = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                break;
                                                    
                                case BuildType.Foundation : 
                                    go = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                    break;
    
                                case BuildType.Floor:
                                    go = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                    break;
                                
                                case BuildType.Wall: 
                                    go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                                    break;
                                
                                case BuildType.Stairs : 
                                    go = GameObject.CreatePrimitive(PrimitiveType.Quad);
                                    break;
                                
                                case BuildType.Pole : 
                                    go = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
                                    break;
                                
                                case BuildType.Roof : 
                                    go = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                    break;

                                default:
                                    go = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                    Debug.Log("Type not found. " + matrix[z][y][x].BuildType);
                                break;
                            }
                            
                            debugPrimitives.Add(go);
                            go.transform.position = new Vector3(y, x, z);
                        }
                    }
        }
        
        public void PrintMatrix<T>(Matrix<T> matrix) where T : Component, IMatrixPart
        {
        }

        /// <summary>
        /// Without a dot or a root, only a BuildData can start a grid of its own; any other object
        /// is refused with a warning and nothing is added. With both, the dot's MatrixLocalDelta,
        /// truncated toward zero by the int casts, gives the offset at which placeItem is expanded
        /// into the root's grid; for example a delta of (1.9, 0, -0.5) becomes (1, 0, 0).
        /// </summary>
        public void NewElement(BuildData rootItem, BuildObject placeItem, CarcassDot dot)
        {
            if (dot == null)
            {
                Debug.LogWarning("[MatrixManager] CREATE NEW MATRIX! NO CarcassDot");
            }
            
            Matrix<BuildObject> matrix = default;
            if (dot == null || rootItem == null)
            {
                if (placeItem as BuildData)
                {
                    NewMatrix(placeItem as BuildData);
                }
                else
                {
                    Debug.LogWarning("[MatrixManager] CANT CREATE NEW MATRIX! NO DATA");
                }
            }
            else
            {
                matrix = FindMatrixById(rootItem.MatrixId);
                matrix.ExpandMatrixWithElement((int)dot.MatrixLocalDelta.x, (int)dot.MatrixLocalDelta.y, (int)dot.MatrixLocalDelta.z, placeItem, rootItem);
                // Initialized once it stands in the grid, so its neighbours are those of its own cell.
                InitialzeElement(matrix, placeItem, rootItem);
            }
        }

        /// <summary>
        /// Looks up the element's current cell (Vector3.zero if it is not found, since that is the
        /// default of the struct), switches off joins with its side neighbours there, and then ties
        /// the element to its root and grid so later lookups by MatrixId find this grid.
        /// </summary>
        public void InitialzeElement(Matrix<BuildObject> matrix, BuildObject element, BuildData root)
        {
            DeactivateCombines(matrix, element, matrix.Elements.FindIndexes(element).FirstOrDefault());

            element.Parent = root;
            element.MatrixId = matrix.Id;
        }

        /// <summary>
        /// Only takes the object out of its grid; unlike DeleteElementWithDependencies it neither
        /// deletes the database row nor checks what rested on it.
        /// </summary>
        public void DeleteElement(BuildObject placeItem)
        {
            Matrix<BuildObject> matrix = FindMatrixById(placeItem.MatrixId);
            
            matrix.RemoveElement(placeItem);
        }

        public void ReplaceElementWith(BuildObject placedObject, BuildObject replaceWith)
        {
            // When no grid matches, an error is logged and nothing is changed.
            Matrix<BuildObject> matrix = FindMatrixById(placedObject.MatrixId);

            if (matrix == null)
            {
                Debug.LogError("NO MATRIX WTF " + placedObject.MatrixId + " " + placedObject.gameObject.name);
                return;
            }
            
            matrix.ReplaceElement(placedObject, replaceWith);
            
            // The replacement takes over the old object's Parent, so it stays tied to the same
            // root.
            InitialzeElement(matrix, replaceWith, placedObject.Parent);
            
            this.PrintMatrix(matrix);
        }

        /// <summary>
        /// Full removal: the object's grid cell, its database row and the collapse of anything it
        /// supported. A MatrixId of 0 is treated as never placed and rejected; a grid that cannot
        /// be found makes the call return silently.
        /// </summary>
        public void DeleteElementWithDependencies(BuildObject buildObject, Matrix<BuildObject> matrix = null)
        {
            if (buildObject.MatrixId == 0)
            {
                Debug.LogError("buildObject.MatrixId == 0");
                return;
            }
            
            if(matrix == null)  matrix = FindMatrixById(buildObject.MatrixId);
            
            if(matrix == null) return;
            
            // Read before RemoveElement runs, so it records where the object stood;
            // MoveDependencies needs that cell to find what was above it.
            Vector3 buildIndex = matrix.Elements.FindIndexes(buildObject).FirstOrDefault();

            // The row is matched by ConstantInstanceId.HandlerId, the same key Save stores as
            // InstanceId.
            DataBaseManager.GameDataBase.Delete<MatrixData>(new MatrixData() {InstanceId = buildObject.ConstantInstanceId.HandlerId});
            
            matrix.RemoveElement(buildObject);
           
            MoveDependencies(buildObject, buildIndex, matrix);
            
            this.PrintMatrix(matrix);
        }
        
        /// <summary>
        /// Checks every cell that the root's carcass dots point at, offset from
        /// buildDataMatrixPosition; for example a root at (2, 0, 3) with a dot delta of (0, 3, 0)
        /// checks cell (2, 3, 3). The two passes run in this order so that plain pieces that lost
        /// support are removed and destroyed first, and only then are BuildData roots above tested,
        /// against a grid that no longer holds those pieces.
        /// </summary>
        public void DeleteDependencies(BuildData buildData, Vector3 buildDataMatrixPosition, Matrix<BuildObject> matrix = null)
        {
            if (buildData == null)
            {
                Debug.LogError("[MatrixManager] Build Data Not Found");
                return;
            }
            
            if(matrix == null)  matrix = FindMatrixById(buildData.MatrixId);
            
            // First pass: non-BuildData pieces that fail their stability rule are removed and
            // destroyed outright.
            foreach (var dot in buildData.CarcassAsset.Dots)
            {
                Vector3 position = buildDataMatrixPosition + dot.MatrixLocalDelta;
                
                BuildObject upperElement = matrix.Elements.GetElement(position);
                
                if(upperElement == null) continue;
                
                if(upperElement as BuildData != null) continue;
                
                if (IsStable(matrix, upperElement, buildDataMatrixPosition + dot.MatrixLocalDelta)) continue;
                
                matrix.RemoveElement(upperElement);
                Destroy(upperElement.gameObject);
            }
            
            // Second pass: unsupported BuildData roots are not destroyed here but dropped one
            // storey, and whatever they carried is then re-checked recursively.
            foreach (var dot in buildData.CarcassAsset.Dots)
            {
                Vector3 position = buildDataMatrixPosition + dot.MatrixLocalDelta;
                
                BuildObject upperElement = matrix.Elements.GetElement(position);
                
                if(upperElement == null) continue;
                
                BuildData upperBuildData = upperElement as BuildData;
                
                if(upperBuildData == null) continue;
                
                if (IsStable(matrix, upperBuildData, position)) continue;
                
                DropDownElement(matrix, upperBuildData, position);
                MoveDependencies(upperBuildData, position, matrix);
            }
            
            
        }
        
        /// <summary>
        /// Only the cell exactly one storey below the given position is tested. For a position of
        /// (2, 6, 1) that is (2, 3, 1). If it is empty, the object is moved there in both the world
        /// and the grid. If it is occupied, the object is removed and destroyed instead.
        /// </summary>
        public void DropDownElement(Matrix<BuildObject> matrix, BuildObject buildData, Vector3 buildDataMatrixPosition)
        {
            Vector3 freePosition =  buildDataMatrixPosition - Vector3.up * MATRIX_SIZE_Y;
            BuildObject freeSpaceFinder = matrix.Elements.GetElement(freePosition);

            if (freeSpaceFinder == null)
            {
                Debug.LogWarning("[MatrixManager] Move " + buildData.BuildType + " To Free Position " + freePosition);
                // Moved along its own up axis by the world storey height, while the grid moves by
                // three cells; the two steps stay in line only for objects standing upright.
                buildData.transform.position -= buildData.transform.up * WORLD_SIZE_Y;
                matrix.RemoveElement(buildData);
                matrix.Elements.SetElement(buildData, freePosition);
                
                // Claims one cell per unit of Size.y upward from the new base, e.g. Size.y of 2
                // fills (2, 3, 1) and (2, 4, 1); the iteration for sizeY 0 repeats the base cell
                // set just above.
                for (int sizeY = 0; sizeY < buildData.Size.y; sizeY++)
                {
                    matrix.Elements.SetElement(buildData, freePosition + Vector3.up * sizeY);    
                }
            }
            else
            {
                Debug.LogError("[MatrixManager] Position Isnt Free " + freePosition);
                matrix.RemoveElement(buildData);
                Destroy(buildData.gameObject);
            }
        }

        /// <summary>
        /// Walks upward from a removed or moved object: each piece FindDependencies reports is
        /// tested with its type's stability rule at its current cell, and an unstable one is
        /// dropped a storey and then has its own dependants processed the same way. A null list, as
        /// for stairs and roofs, ends the walk.
        /// </summary>
        public void MoveDependencies(BuildObject buildData, Vector3 buildDataMatrixPosition, Matrix<BuildObject> matrix)
        {
            List<BuildObject> dependencies = FindDependencies(matrix, buildData, buildDataMatrixPosition);
            
            if (dependencies != null)
            {
                Debug.LogWarning("[MatrixManager] Build Object Dependencies " + dependencies.Count);
                foreach (var dependency in dependencies)
                {
                    // Cell of the dependency as it stands now; Vector3.zero if it is not in the
                    // grid.
                    Vector3 index = matrix.Elements.FindIndexes(dependency).FirstOrDefault();
                    if (!IsStable(matrix, dependency.BuildType, index))
                    {
                        DropDownElement(matrix, dependency, index);
                        MoveDependencies(dependency, index, matrix);
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns the pieces that may rest on the object, taken from the region starting at its
        /// position plus its Size. Foundations and floors query with an extent of Vector3.one.
        /// Walls and poles use (1, 0, 1), so the region has no height. Stairs and roofs report
        /// nothing, and Null or unknown types fall through to return null.
        /// </summary>
        public List<BuildObject> FindDependencies(Matrix<BuildObject> matrix, BuildObject buildObject, Vector3 matrixPosition)
        {
            switch (buildObject.BuildType)
            {
                case BuildType.Null:
                    break;
            
                case BuildType.Foundation:
                    // For example a foundation at (2, 0, 3) with Size (1, 3, 1) queries from (3,
                    // 3, 4).
                    List<BuildObject> upper = matrix.NotNullElements<BuildObject>(matrixPosition + buildObject.Size, Vector3.one); 
                    Debug.Log(buildObject.BuildType + " " + upper);

                    return upper;
            
                case BuildType.Floor:
                    List<BuildObject> upper1 = matrix.NotNullElements<BuildObject>(matrixPosition + buildObject.Size, Vector3.one); 
                    Debug.Log(buildObject.BuildType + " " + upper1);

                    return upper1;
            
                case BuildType.Wall:

                    List<BuildObject> upper2 = matrix.NotNullElements<BuildObject>(matrixPosition + buildObject.Size, Vector3.one - Vector3.up); 
                    Debug.Log(buildObject.BuildType + " " + upper2);

                    return upper2;
            
                case BuildType.Stairs:
                    return null;
            
                case BuildType.Pole:

                    List<BuildObject> upper3 = matrix.NotNullElements<BuildObject>(matrixPosition + buildObject.Size, Vector3.one - Vector3.up); 
                    Debug.Log(buildObject.BuildType + " " + upper3.Count + " " + (matrixPosition + buildObject.Size + Vector3.up));
                    return upper3;
            
                case BuildType.Roof:
                    return null;
            
                default:
                    Debug.LogError("[MatrixManager] Type Not Found");
                break;
            }
            
            // Reached only by Null and unknown types; both return null, so nothing above them is
            // processed.
            Debug.Log("Object Stable " + buildObject.BuildType);

            return null;
        }

        /// <summary>
        /// Kept for callers that hold an object; only its BuildType is used.
        /// </summary>
        [Obsolete]
        public bool IsStable(Matrix<BuildObject> matrix, BuildObject buildObject, Vector3 matrixPosition) => IsStable(matrix, buildObject.BuildType, matrixPosition);
        
        /// <summary>
        /// Returns false only when a counted support rule fails, so Null, Stairs, FarmFence and any
        /// other type always count as stable. Right plus forward and one minus up are both (1, 0,
        /// 1), so floors, roofs, walls and poles all count in the same region one cell below. The
        /// difference is the threshold: floors and roofs need at least 3 filled cells there, walls
        /// and poles need 1.
        /// </summary>
        public bool IsStable(Matrix<BuildObject> matrix, BuildType BuildType, Vector3 matrixPosition)
        {
            switch (BuildType)
            {
                case BuildType.Null:
                    break;
            
                case BuildType.Foundation:
                    // A foundation counts in its own layer with a wider (2, 0, 2) extent and needs
                    // only one filled cell there.
                    int countFoundation = matrix.NotNullCount(matrixPosition, (Vector3.one - Vector3.up) * 2);

                    if (countFoundation == 0)
                        return false;
                    break;
            
                case BuildType.Floor:
                    int countFloor =
                        matrix.NotNullCount(matrixPosition - Vector3.up, Vector3.right + Vector3.forward);
                
                    if (countFloor < 3)
                        return false;
                    break;
            
                case BuildType.Wall:

                    int countWall = matrix.NotNullCount(matrixPosition - Vector3.up, Vector3.one - Vector3.up);

                    if (countWall == 0)
                        return false;
                    break;
            
                case BuildType.Stairs:
                    break;
            
                case BuildType.Pole:

                    int countPole = matrix.NotNullCount(matrixPosition - Vector3.up, Vector3.one - Vector3.up);

                    if (countPole == 0)
                        return false;
                    break;
            
                case BuildType.Roof:

                    int countRoof = matrix.NotNullCount(matrixPosition - Vector3.up, Vector3.right + Vector3.forward);

                    if (countRoof < 3)
                        return false;
                    break;
                
                case BuildType.FarmFence:
                    break;
            
                default:
                    break;
            }
            
            return true;
        }
        
        /// <summary>
        /// Collects the filled cells in the (2, 0, 2) region around matrixPosition and keeps only
        /// those whose offset has different x and z. This drops the object's own cell, offset (0,
        /// 0, 0), and cells such as (1, 0, 1), while keeping (1, 0, 0). For each kept neighbour,
        /// both sides switch off the join that faces the other. The two directions are opposite
        /// vectors rotated by the grid's MatrixRotation. For example, with self at (2, 0, 2) and a
        /// neighbour at (3, 0, 2), self gets rotation times (-1, 0, 0) and the neighbour rotation
        /// times (1, 0, 0).
        /// </summary>
        public static Vector3[] DeactivateCombines(Matrix<BuildObject> matrix, BuildObject buildObject, Vector3 matrixPosition)
        {
            List<Pair<BuildObject, Vector3>> elements = matrix.NotNullElementsPositions<BuildObject>((matrixPosition), (Vector3.right + Vector3.forward) * 2).Where(x => (x.value - matrixPosition).x != (x.value - matrixPosition).z).ToList();
            Vector3[] positions = new Vector3[elements.Count];

            for (int i = 0; i < elements.Count; i++)
                buildObject.SetActiveCombines(matrix.MatrixRotation * (matrixPosition - elements[i].value),false);
            
            for (int i = 0; i < elements.Count; i++)
                elements[i].key.SetActiveCombines(matrix.MatrixRotation * (elements[i].value - matrixPosition),false);
            
            return positions;
        }
        
        /// <summary>
        /// Same neighbour filter as DeactivateCombines, but only the given object's joins are
        /// switched off; the neighbours are left as they are.
        /// </summary>
        public static void DeactivateCombinesNearby(Matrix<BuildObject> matrix, BuildObject buildObject, Vector3 matrixPosition)
        {
            List<Pair<BuildObject, Vector3>> elements = BuildExtensions.NotNullElementsPositions<BuildObject>(matrix, (matrixPosition), (Vector3.right + Vector3.forward) * 2).Where(x => (x.value - matrixPosition).x != (x.value - matrixPosition).z).ToList();

            for (int i = 0; i < elements.Count; i++)
                buildObject.SetActiveCombines(matrix.MatrixRotation * (matrixPosition - elements[i].value),false);
        }

        /// <summary>
        /// Subscriptions are paired with OnDisable, so a disabled manager ignores save and load and
        /// re-enabling does not add a second handler.
        /// </summary>
        private void OnEnable()
        {
            SaveController.OnSave += Save;
            SaveController.OnLoad += Loading;
        }

        private void OnDisable()
        {
            SaveController.OnSave -= Save;
            SaveController.OnLoad -= Loading;
        }
        
        /// <summary>
        /// Rebuilds every grid from the database: one grid per pivot row, filled with the data rows
        /// carrying its MatrixId. If either table is empty it returns before clearing, so the grids
        /// already in memory are kept. A pivot without rows is logged and skipped.
        /// </summary>
        public void Loading(int id)
        {
            List<MatrixPivot> matrixPivots = DataBaseManager.GameDataBase.Table<MatrixPivot>();
            if(matrixPivots == null || matrixPivots.Count == 0)
            {
                Debug.Log("[MatrixManager] -> SAVED Pivot NOT FOUND");
                return;
            }
            
            List<MatrixData> saveData = DataBaseManager.GameDataBase.Table<MatrixData>();
            if (saveData == null || saveData.Count == 0)
            {
                Debug.LogError("[MatrixManager] -> SAVED DATA NOT FOUND");
                return;
            }
            
            
            MatrixList.Clear();
            foreach (var matrix in matrixPivots)
            {
                var elements = saveData.Where(x => x.MatrixId == matrix.MatrixId).ToArray();
                if (elements.Length == 0)
                {
                    Debug.LogError("[Matrix] No data loaded for " + matrix.MatrixId);
                    continue;
                }
                
                Matrix<BuildObject> M = new Matrix<BuildObject>(matrix, elements.ToArray(), matrix.MatrixId);
                
                MatrixList.Add(M);
            }
        }
        
        /// <summary>
        /// Lets the load be started from the component's context menu in the editor, using the
        /// global save slot.
        /// </summary>
        [ContextMenu("Load")]
        public void Load()
        {
            Loading(SaveController.GlobalSaveId);
        }

        /// <summary>
        /// Writes one pivot per grid and one row per distinct object. With no grids it returns
        /// before touching the database, so earlier rows stay as they were.
        /// </summary>
        public void Save(int id)
        {
            if(MatrixList.Count == 0) return;
            
            this.PrintMatrix(MatrixList.FirstOrDefault());
            
            Debug.Log("[MatrixManager] -> SaveGameFiles.");
            Debug.Log("[MatrixManager] -> Matrix Count: " + MatrixList.Count);

            List<MatrixData> saveData = new List<MatrixData>();

            MatrixPivot[] matrixPivots = new MatrixPivot[MatrixList.Count];

            for (int index = 0; index < MatrixList.Count; index++)
            {
                var matrix = MatrixList[index];

                // Size is stored as its string form; MatrixPivot parses it back lazily through
                // MatrixSize.
                matrixPivots[index] = new MatrixPivot(matrix.Id, matrix.MatrixRotation.eulerAngles, matrix.Size.ToString());
                
                for (int h = 0; h < matrix.Elements.Length; h++)
                {
                    for (int i = 0; i < matrix.Elements[h].Length; i++)
                    {
                        for (int j = 0; j < matrix.Elements[h][i].Length; j++)
                        {
                            var buildObject = matrix.Elements[h][i][j];

                            if (buildObject == null) continue;
                            
                            // Objects without a ConstantInstanceId get key 0.
                            int primaryKey = buildObject.ConstantInstanceId ?buildObject.ConstantInstanceId.HandlerId : 0;
                            
                            // An object spanning several cells, such as one filled over Size.y
                            // storeys by DropDownElement, would otherwise be saved once per cell.
                            // Rows are kept unique by key, so any later object with a key already
                            // written is skipped.
                            if(saveData.Any(x => x.InstanceId == primaryKey))
                                continue;

                            int parentInstanceId = default;
                            if (buildObject.Parent && buildObject.Parent.ConstantInstanceId)
                            {
                                parentInstanceId = buildObject.Parent.ConstantInstanceId.HandlerId;
                            }
                            
                            // The name is cut at the first '(' so a clone name like "Wall(Clone)"
                            // is stored as "Wall". The cell string lists the indices in the order
                            // h, j, i, so h=1, i=2, j=0 is written as "(1,0,2)". The parent id
                            // stays 0 when there is no parent or the parent has no
                            // ConstantInstanceId.
                            saveData.Add(new MatrixData(matrix.Id, 
                                                    buildObject.gameObject.name.Split('(')[0],
                                                    buildObject.transform.position,
                                                    buildObject.transform.rotation.eulerAngles,
                                                    $"({h},{j},{i})",
                                                    primaryKey,
                                                    parentInstanceId));
                        }
                    }
                }
            }
            
            Debug.Log("[MatrixManager] -> Elements Count: " + saveData.Count);

            MatrixSaveModule.Save(saveData, matrixPivots);

            Debug.Log("[MatrixManager] -> SAVED");
        }
        
    }
    
    /// <summary>
    /// Database row describing one grid: its id as primary key, plus size and rotation stored as
    /// text.
    /// </summary>
    public class MatrixPivot
    {
        [PrimaryKey]
        public int MatrixId { get; set; }
        
        public string Size { get; set; }
        
        private Vector3 _cachedSize;
        
        [Ignore]
        public Vector3 MatrixSize
        {
            // Parsed from Size on first read and cached. A zero vector counts as "not cached", so
            // a genuinely zero size is parsed again on every read. The setter changes only the
            // cache, not the stored Size text.
            get => _cachedSize == Vector3.zero ? _cachedSize = Size.ToVector() : _cachedSize;
            
            set => _cachedSize = value; 
        }

        public string Rotation { get; private set; }
        
        private Vector3 _eulerRotation;
        
        /// <summary>
        /// Lazily parsed from Rotation with the same zero-means-uncached rule as MatrixSize.
        /// </summary>
        public Vector3 EulerRotation => _eulerRotation == Vector3.zero? _eulerRotation = Rotation.ToVector() : _eulerRotation;

        /// <summary>
        /// Gives the text columns empty strings rather than null.
        /// </summary>
        public MatrixPivot()
        {
            MatrixId = default;
            Rotation = string.Empty;
            Size = string.Empty;
        }
        
        public MatrixPivot(int MatrixId, Vector3 EulerRotation, string Size)
        {
            this.MatrixId = MatrixId;
            // Stored with three decimals, e.g. (90, 0, 0) becomes "(90.000, 0.000, 0.000)", which
            // EulerRotation parses back.
            Rotation = EulerRotation.ToString("F3");
            this.Size = Size;
        }
    }

    public static class MatrixSaveModule
    {
        private static readonly string filename = "matrix.txt";

        private static string fullPath => "Assets/StreamingAssets/" + filename;
        
        public static void Save(List<SerializableMatrix> serialMatrix)
        {
        }
        
        /// <summary>
        /// Opens a transaction only when the database reports it can begin one. Before any write,
        /// it rebuilds the MatrixData table if the RootInstanceId column is missing, so the rows
        /// match the current schema. Each table is rewritten only when there is something to write;
        /// an empty list or array is logged and the stored rows for that table are left alone.
        /// </summary>
        public static void Save(List<MatrixData> data, MatrixPivot[] pivots)
        {
            if (DataBaseManager.GameDataBase.CanBegin) 
            {
                DataBaseManager.GameDataBase.Begin();
            }

            if (!DataBaseManager.GameDataBase.IsColumnExist<MatrixData>("RootInstanceId"))
            {
                Debug.LogError("MatrixData !IsColumnExist RootInstanceId");
                DataBaseManager.GameDataBase.FormatTable<MatrixData>();
            }
            
            if(data.Count > 0) DataBaseManager.GameDataBase.Rewrite(data);
            else  Debug.LogError("[SaveLoadMatrix] Try To save Empty MatrixData");
            if(pivots.Length > 0)  DataBaseManager.GameDataBase.Rewrite(pivots);
            else  Debug.LogError("[SaveLoadMatrix] Try to save NULL");
        }
        
        private static void WriteToXmlFile<T>(string filePath, T objectToWrite, bool append = false) where T : new()
        {
            TextWriter writer = null;
            try
            {
                var serializer = new XmlSerializer(typeof(T));
                writer = new StreamWriter(filePath, append);
                serializer.Serialize(writer, objectToWrite);
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
        }
        
        private static T ReadFromXmlFile<T>(string filePath) where T : new()
        {
            TextReader reader = null;
            try
            {
                var serializer = new XmlSerializer(typeof(T));
                reader = new StreamReader(filePath);
                return (T)serializer.Deserialize(reader);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return new T();
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }
    }
}

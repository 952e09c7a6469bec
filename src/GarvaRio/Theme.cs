/*
 * Builds one level theme from a sprite-atlas sheet. The base constructor parses the JSON, and each
 * frame becomes a Slice sorted into a list by type. Pixel data is then cut from one shared atlas
 * byte array to make backgrounds, boards, animations and enemies. Backgrounds come from
 * GenerateBackgrounds, or for the EndorA locale from GenerateEndorBackgrounds, which also adds
 * mirrored copies. InitDecorations then files every project by side into autoskin grids, decal
 * dictionaries, id lookups and an enemy table. All pixel reading must finish inside the
 * constructor, because Dump then clears the slice lists and the atlas bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarvaRio
{
    /// <summary>
    /// Carries what Theme's constructor needs: a name that must parse as a Locale, the atlas JSON
    /// for the base class, and the raw atlas pixel bytes that every sprite is cut from.
    /// </summary>
    public struct ThemeInfo {
        public string name;
        public string jsonString;
        public byte[] bytes;

        public ThemeInfo(string themeName, string json, byte[] data) {
            name = themeName;
            jsonString = json;
            bytes = data;
        }
    }

    /// <summary>
    /// One theme's atlas, unpacked into per-side lookups. Its arrays and dictionaries are filled
    /// once, in the constructor.
    /// </summary>
    [System.Serializable]
    // has 8 skins
    public class Theme : TPSheet
    {
        public string name;
        public AtlasMeta meta;
        public Locale locale;
        public Project crate;
        public Animation door;
        
        public Background[] gameBackgrounds;
        public Background[] roomBackgrounds;

        /** This is fixed and from a fixed per-level board set
         * 8 colour sets, each with up to 17 decoration positions,
         * for both LightSide and DarkSide
         **/
        public Project[][] lightSideAutoskins;
        public Project[][] darkSideAutoskins;

        /** Boss Lookup needs to keep both boss animations separately.
         * In case they're a mixed side boss fight.
         * MaxBattleAnimations = 4
         **/
        public Enemy[] lightSideEnemies;
        public Enemy[] darkSideEnemies;

        // Decals
        public Dictionary<int, Project>[] lightSideDecals;
        public Dictionary<int, Project>[] darkSideDecals;

        /// <summary>
        /// Flat per-side lookups keyed by projectIdxID, filled alongside the autoskin and decal
        /// tables. A later project with the same id replaces an earlier one.
        /// </summary>
        public Dictionary<int, Project> lightSideProjects;
        public Dictionary<int, Project> darkSideProjects;

        /// <summary>
        /// These slice lists, and _imageData below, live only for the length of the constructor.
        /// Dump sets them to null afterwards.
        /// </summary>
        private List<Slice> _gameBackgroundSlices;
        private List<Slice> _roomBackgroundSlices;
        private List<Slice> _decalSlices;
        private List<Slice> _autoSkins;

        /// <summary>
        /// Raw atlas pixels. AtlasByteReader reads a slice's rectangle from them using the atlas
        /// width meta.size.w.
        /// </summary>
        private byte[] _imageData;

        public Theme(ThemeInfo info) : base(info.jsonString) {
            name = info.name;
            _imageData = info.bytes;
            // Parsing ignores case, so a name of "endora" gives Locale.EndorA. A name that matches
            // no Locale makes Enum.Parse throw ArgumentException.
            locale = (Locale)Enum.Parse(typeof(Locale), name, true);

            _gameBackgroundSlices = new List<Slice>();
            _roomBackgroundSlices = new List<Slice>();
            _autoSkins = new List<Slice>();
            _decalSlices = new List<Slice>();

            // frames is filled by the base constructor. A slice whose type is not one of the four
            // handled here is dropped.
            for(int i=0;i<frames.Length;i++){
                Slice slice = new Slice(frames[i]);

                switch(slice.type){
                    case SliceType.GameBackground: _gameBackgroundSlices.Add(slice);break;
                    case SliceType.RoomBackground: _roomBackgroundSlices.Add(slice);break;
                    case SliceType.AutoSkin: _autoSkins.Add(slice);break;
                    case SliceType.Decal: _decalSlices.Add(slice);break;
                }
            }

            // Game backgrounds always use the plain path. Only room backgrounds in EndorA get the
            // extra mirrored entries.
            GenerateBackgrounds(_gameBackgroundSlices, ref gameBackgrounds);
            if(locale == Locale.EndorA){
                GenerateEndorBackgrounds(_roomBackgroundSlices, ref roomBackgrounds);
            } else {
                GenerateBackgrounds(_roomBackgroundSlices, ref roomBackgrounds);
            }
            // InitDecorations reads _autoSkins, _decalSlices and _imageData, so it must run before
            // Dump.
            InitDecorations();

            Dump();
        }

        /// <summary>
        /// Releases the working lists and the atlas bytes once every sprite has been copied out.
        /// Any later method that reads them would find null.
        /// </summary>
        private void Dump() {
            _gameBackgroundSlices = null;
            _roomBackgroundSlices = null;
            _autoSkins = null;
            _decalSlices = null;
            _imageData = null;
        }

        /// <summary>
        /// Makes one Background per slice, in list order, and replaces the caller's array through
        /// ref. An empty list gives an empty array. It reads _imageData, which is only set until
        /// Dump runs.
        /// </summary>
        public void GenerateBackgrounds(List<Slice> slices, ref Background[] array) {
            array = new Background[slices.Count];
            
            for(int i=0;i<array.Length;i++){
                Slice slice = slices[i];
                byte[] spriteData = AtlasByteReader.GetBytes(slice.locationInAtlas, meta.size.w, slice.frame.sourceSize.w, slice.frame.sourceSize.h, _imageData);
                Background bg = new Background(spriteData);
                array[i] = bg;
            }
        }

        private void GenerateEndorBackgrounds(List<Slice> slices, ref Background[] array){
            // The five extra slots leave room for the mirrored copies. Slots past the number of
            // collected keys stay null.
            array = new Background[slices.Count+5];
            Dictionary<int, Background> dict = new Dictionary<int, Background>();

            for(int i=0;i<slices.Count;i++){
                Slice slice = slices[i];
                byte[] spriteData = AtlasByteReader.GetBytes(slice.locationInAtlas, meta.size.w, slice.frame.sourceSize.w, slice.frame.sourceSize.h, _imageData);
                
                // the -collision_background endor assets seem to be inverted on the x-axis
                dict.Add(slice.optionIndex, new Background(spriteData));

                if(slice.optionIndex == 4){ // Endor A - 0
                    dict.Add(16, GenerateTransformedBackground(slice)); // Endor D - 16
                } else if(slice.optionIndex == 5) { // Endor A - 1
                    dict.Add(7, GenerateTransformedBackground(slice)); // Endor B - 7
                } else if(slice.optionIndex == 12) { // Endor A - 8
                    dict.Add(29, GenerateTransformedBackground(slice)); // Endor F - 29
                } else if(slice.optionIndex == 13) { // Endor A - 9
                    dict.Add(28, GenerateTransformedBackground(slice)); // Endor F - 28
                } else if(slice.optionIndex == 24) { // Endor A - 20
                    dict.Add(25, GenerateTransformedBackground(slice)); // Endor E - 25
                }
            }

            // Sorting the keys puts the array in optionIndex order, so each mirrored copy lands at
            // its own index. For example, slices with indices 4, 5 and 6 give keys 4, 5, 6, 7 and
            // 16, so the array is [4, 5, 6, 7, 16, null, null, null] with a length of 3+5.
            List<int> keys = dict.Keys.ToList();
            keys.Sort();
            
            for(int i=0;i<keys.Count;i++){
                array[i] = dict[keys[i]];
            }
        }

        private Background GenerateTransformedBackground(Slice slice){
            // Reads the same atlas rectangle as GetBytes, but mirrored on the x-axis.
            byte[] spriteData = AtlasByteReader.GetBytesMirroredX(slice.locationInAtlas, meta.size.w, slice.frame.sourceSize.w, slice.frame.sourceSize.h, _imageData);
            Background bg = new Background(spriteData);

            return bg;
        }

        /// <summary>
        /// Shared by every board built in InitDecorations. It cuts the slice's source-size
        /// rectangle out of _imageData.
        /// </summary>
        private byte[] getBytesForSlice(Slice slice){
            byte[] spriteData = AtlasByteReader.GetBytes(slice.locationInAtlas, meta.size.w, slice.frame.sourceSize.w, slice.frame.sourceSize.h, _imageData);
            return spriteData;
        }

        /* Populates the up-to-64 Decorations that a level's crates need */
        public void InitDecorations(){
            // 64 is only the starting capacity. The dictionaries grow if more ids arrive.
            lightSideProjects = new Dictionary<int, Project>(64);
            darkSideProjects = new Dictionary<int, Project>(64);

            // Eight colours by 17 positions per side. AddProjectToAutoskins indexes them with
            // (int)BlockColor and (int)DecoPosition, so those values must stay within 0–7 and
            // 0–16.
            lightSideAutoskins = new Project[8][];
            darkSideAutoskins = new Project[8][];

            // will be lit by lightside, dark by darkside
            lightSideEnemies = new Enemy[4];
            // These are indexed by EnemyInfo.optionIdx in AddEnemyToLookup, so that index must be
            // within 0–3.
            darkSideEnemies = new Enemy[4];
            for(int i=0;i<8;i++){
                // maximum of 16 projects in crates
                lightSideAutoskins[i] = new Project[16+1];
                darkSideAutoskins[i] = new Project[16+1];
            }

            // The enemy and animation branches move i forward themselves, so a multi-frame run is
            // used up in a single pass of this loop.
            for(int i=0;i<_autoSkins.Count;i++){
                Slice slice = _autoSkins[i];

                // Consecutive slices with one enemyID make one Enemy, and each consecutive run of
                // one animationState inside them makes one Animation. For slices E1-Idle, E1-Idle,
                // E1-Walk, E2: the Idle pass adds two boards, then steps onto E1-Walk and stops.
                // The Walk pass starts there, sees E2 and breaks, leaving i on E1-Walk.
                if(slice.projectType == ProjectType.Enemy){
                    Dictionary<AnimationOption, Animation> animDict = new Dictionary<AnimationOption, Animation>(3);
                    Project.Side enemySide = slice.side;
                    int thisEnemyID = slice.enemyID;
                    int nextEnemyID = slice.enemyID;

                    // The Jawa ignores the side written in its slice. It is light-side in
                    // Tatooine B and neutral, so on both sides, everywhere else.
                    if(thisEnemyID == (int)EnemyOption.Jawa){
                        if(locale == Locale.TatooineB){
                            enemySide = Project.Side.Light;
                        } else {
                            enemySide = Project.Side.Neutral;
                        }
                    }

                    while (nextEnemyID == thisEnemyID){
                        List<Board> boards = new List<Board>(16);
                        AnimationOption thisState = slice.animationState;
                        AnimationOption nextState = slice.animationState;
                        int thisRate = slice.animRate;

                        while(thisState == nextState){
                            byte[] data = getBytesForSlice(slice);
                            SpritePivot pivot = slice.frame.pivot;
                            SpriteSize size = slice.frame.sourceSize;
                            boards.Add(new Board(data,(byte)size.w, (byte)size.h, pivot.x, pivot.y));
                            
                            // At the last slice, setting -1 ends both the state loop and the enemy
                            // loop.
                            if(i+1 == _autoSkins.Count){
                                nextEnemyID = -1;
                                nextState = AnimationOption.None;
                                break;
                            } else {
                                Slice nextSlice = _autoSkins[i+1];
                                nextEnemyID = nextSlice.enemyID;
                                nextState = nextSlice.animationState;
                                // The loop steps forward even when only the state changes. The
                                // next pass of the outer while then starts on the new state's
                                // first frame without skipping it.
                                if (nextEnemyID == thisEnemyID){
                                    slice = nextSlice;
                                    i += 1;
                                } else {
                                    break;
                                }
                            }
                        }

                        boards.TrimExcess();
                        Animation animation = new Animation(boards);
                        animation.side = enemySide;
                        animation.SetFrameRate(thisRate);
                        
                        // Assigning through the indexer means a state that shows up again later
                        // replaces the earlier animation for that state.
                        animDict[thisState] = animation;
                    } // thisEnemyID != nextEnemyID
                    
                    // The enemy's side is the one chosen above, including the Jawa override. The
                    // enemy always goes into the Purple/Island autoskin slot, whatever colour and
                    // position its slices carry.
                    Enemy enemy = new Enemy(thisEnemyID, enemySide, animDict);
                    AddEnemyToLookup(enemy);

                    // put this enemy in its side in the AutoSkin lookup
                    AddProjectToAutoskins(BlockColor.Purple, DecoPosition.Island, enemy);
                }

                else if(slice.projectType == ProjectType.Animation){
                    // Frames are collected while the slices stay Animation-type and keep this
                    // animGroup. The side comes from the first frame.
                    List<Board> boards = new List<Board>();
                    int currentIndex = slice.animGroup;
                    Project.Side animSide = slice.side;

                    while(true){
                        // We are definitely only looking at animations here
                        byte[] data = getBytesForSlice(slice);
                        SpritePivot pivot = slice.frame.pivot;
                        SpriteSize size = slice.frame.sourceSize;
                        boards.Add(new Board(data,(byte)size.w, (byte)size.h, pivot.x, pivot.y));

                        // The loop consumes frames while the same animGroup continues. Each step
                        // back below leaves i on the group's last frame, so the outer i++ lands on
                        // the first slice that did not match.
                        i+=1;
                        if(i==_autoSkins.Count){
                            i -= 1;
                            break;
                        }

                        Slice nextSlice = _autoSkins[i];
                        if (nextSlice.projectType != ProjectType.Animation ||
                            nextSlice.animGroup != currentIndex) {
                            i -= 1;
                            break;
                        }
                        slice = nextSlice;
                    }

                    // slice is now the group's last frame, so optionIndex, animRate, color and
                    // position all come from that frame.
                    Animation anim = new Animation(boards, slice.optionIndex);
                    anim.projectIdxID = anim.id;
                    anim.side = animSide;
                    anim.SetFrameRate(slice.animRate);
                    AddProjectToAutoskins(slice.color, slice.position, anim);
                }

                // After the enemy or animation branch, i points at a slice that was already used,
                // and that slice is not a Board. So this check only builds boards from single
                // Board slices.
                slice = _autoSkins[i];
                if(slice.projectType == ProjectType.Board){
                    byte[] data = getBytesForSlice(slice);
                    SpritePivot pivot = slice.frame.pivot;
                    SpriteSize size = slice.frame.sourceSize;

                    Board board = new Board(data,(byte)size.w, (byte)size.h, pivot.x, pivot.y, slice.optionIndex);
                    board.projectIdxID = board.id;
                    board.side = slice.side;

                    AddProjectToAutoskins(slice.color, slice.position, board);
                }
            }

            // Decal Projects
            lightSideDecals = new Dictionary<int, Project>[8];
            darkSideDecals = new Dictionary<int, Project>[8];
            
            for(int i=0;i<lightSideDecals.Length;i++){
                lightSideDecals[i] = new Dictionary<int, Project>(8);
                darkSideDecals[i] = new Dictionary<int, Project>(8);
            }

            // enemyID, [animation_slice]
            Dictionary<int, List<Slice>> enemySlices = new Dictionary<int, List<Slice>>(10);
            // Holds the decal indices already taken by an animation scan. It stops a frame from
            // being used twice and stops later slices of the group from starting a scan of their
            // own.
            List<int> hasAdded = new List<int>();

            int highestDecalID = -1;

            for(int i=0;i<_decalSlices.Count;i++){
                Slice slice = _decalSlices[i];
                // A slice with optionIndex -1 is logged by filename and skipped completely.
                if (slice.optionIndex == -1){
                    UnityEngine.Debug.LogError(slice.frame.filename + " has a bogus index");
                    continue;
                }

                // Enemy decals are only grouped by enemyID here. They are baked into Enemy objects
                // after this loop.
                if(slice.projectType == ProjectType.Enemy){
                    List<Slice> es = null;  
                    if(!enemySlices.TryGetValue(slice.enemyID, out es)) {
                        es = new List<Slice>(16);
                        enemySlices.Add(slice.enemyID, es);
                    }
                    es.Add(slice);
                    continue;
                } else if (slice.projectType == ProjectType.Animation) {
                    if(hasAdded.Contains(i)) continue;

                    List<Board> boards = new List<Board>();
                        int startIndex = slice.animGroup;
                        int firstAnimIndex = slice.animIndex;
                        int animRate = slice.animRate;
                        int animProjectIdIndex = slice.optionIndex;
                        Project.Side animSide = slice.side;
                        BlockColor animColorType = slice.color;
                        // The scan rereads the whole decal list from index 0. It gathers frames of
                        // the same animGroup and colour from the starting slice's animIndex on, and
                        // records each taken index in hasAdded.
                        int j = 0;
                        slice = _decalSlices[0];
                        while(true){
                            // For example, take one group in one colour with animIndex 0, 1 and 2
                            // at decal indices 5, 9 and 12. The scan started at i = 5 takes
                            // indices 5, 9 and 12 in list order. When i reaches 9 and 12, they are
                            // already in hasAdded and are skipped.
                            if(slice.animGroup == startIndex &&
                                slice.color == animColorType &&
                                !hasAdded.Contains(j)
                                && slice.animIndex >= firstAnimIndex
                            ){
                                byte[] data = getBytesForSlice(slice);
                                SpritePivot pivot = slice.frame.pivot;
                                SpriteSize size = slice.frame.sourceSize;
                                boards.Add(new Board(data,(byte)size.w, (byte)size.h, pivot.x, pivot.y));
                                hasAdded.Add(j);
                            }

                            j+=1;
                            if (j == _decalSlices.Count) break;

                            slice = _decalSlices[j];
                        }

                        Animation anim = new Animation(boards);
                        anim.SetFrameRate(animRate);
                        anim.projectIdxID = animProjectIdIndex;
                        anim.side = animSide;
                        if(anim.projectIdxID > highestDecalID){
                            highestDecalID = anim.projectIdxID;
                        }
                        AddProjectToDecals(animColorType, anim);
                }

                // slice is reloaded because the animation scan above overwrote it with other decal
                // slices.
                slice = _decalSlices[i];
                if (slice.projectType == ProjectType.Board){
                    byte[] data = getBytesForSlice(slice);
                    SpritePivot pivot = slice.frame.pivot;
                    SpriteSize size = slice.frame.sourceSize;
                    
                    
                    // Unlike autoskin boards, decal boards are built without an option index.
                    // Their id is copied from optionIndex on the next lines.
                    Board board = new Board(data,(byte)size.w, (byte)size.h, pivot.x, pivot.y);
                    board.side = slice.side;
                    board.projectIdxID = slice.optionIndex;
                    if(board.projectIdxID > highestDecalID){
                        highestDecalID = board.projectIdxID;
                    }
                    AddProjectToDecals(slice.color, board);
                }
            }

            // bake enemies into key-value pairs
            foreach(KeyValuePair<int, List<Slice>> kvp in enemySlices) {
                // Each list got its first slice when it was created, so slices[0] is always there.
                // The enemy's id and side come from that first slice.
                List<Slice> slices = kvp.Value;

                Dictionary<AnimationOption, Animation> dict = new Dictionary<AnimationOption, Animation>(4);

                Slice firstSlice = slices[0];
                int enemyID = firstSlice.enemyID;
                Project.Side enemySide = firstSlice.side;

                foreach (Slice slice in slices)
                {
                    // Frames are added in decal-list order, one Animation per state. Each
                    // Animation is created with the animGroup of the first frame seen for that
                    // state.
                    AnimationOption state = slice.animationState;
                    int animGroup = slice.animGroup;
                    int animIdx = slice.animIndex;

                    Animation anim = null;
                    if (!dict.TryGetValue(state, out anim))
                    {
                        anim = new Animation(animGroup);
                        dict.Add(state, anim);
                    }

                    byte[] data = getBytesForSlice(slice);
                    SpritePivot pivot = slice.frame.pivot;
                    SpriteSize size = slice.frame.sourceSize;
                    Board board = new Board(data,(byte)size.w, (byte)size.h, pivot.x, pivot.y);
                    anim.boards.Add(board);
                }
                
                foreach (KeyValuePair<AnimationOption, Animation> animKVP in dict)
                {
                    // Frames are only added during the pass above, so trimming here makes each
                    // board list's capacity match its final frame count.
                    animKVP.Value.boards.TrimExcess();
                }

                Enemy enemy = new Enemy(enemyID, enemySide, dict);

                AddEnemyToLookup(enemy);
                // Enemy decals are always filed under Purple, whatever colour their slices carry.
                AddProjectToDecals(BlockColor.Purple, enemy);
            }
        }
        
        /// <summary>
        /// Light and Dark projects go only to their own side. Any other side value goes to both.
        /// Writing through the indexer overwrites whatever already sat in that colour/position slot
        /// or under that id.
        /// </summary>
        private void AddProjectToAutoskins(BlockColor blockColor, DecoPosition decoPos, Project p){
            Project.Side side = p.side;
            switch(side){
                case Project.Side.Light:
                    lightSideAutoskins[(int)blockColor][(int)decoPos] = p;
                    lightSideProjects[p.projectIdxID] = p;
                    break;
                case Project.Side.Dark:
                    darkSideAutoskins[(int)blockColor][(int)decoPos] = p;
                    darkSideProjects[p.projectIdxID] = p;
                    break;
                default: // Project.Side.Neutral:
                    lightSideAutoskins[(int)blockColor][(int)decoPos] = p;
                    darkSideAutoskins[(int)blockColor][(int)decoPos] = p;
                    lightSideProjects[p.projectIdxID] = p;
                    darkSideProjects[p.projectIdxID] = p;
                    break;
            }
        }

        /// <summary>
        /// Follows the same side rules as AddProjectToAutoskins, but the key inside each colour
        /// dictionary is projectIdxID rather than a decoration position.
        /// </summary>
        private void AddProjectToDecals(BlockColor blockColor, Project p) {
            Project.Side side = p.side;
            switch(side){
                case Project.Side.Light:
                    lightSideDecals[(int)blockColor][p.projectIdxID] = p;
                    lightSideProjects[p.projectIdxID] = p;
                    break;
                case Project.Side.Dark:
                    darkSideDecals[(int)blockColor][p.projectIdxID] = p;
                    darkSideProjects[p.projectIdxID] = p;
                    break;
                default: // Neutral to both Sides
                    lightSideDecals[(int)blockColor][p.projectIdxID] = p;
                    darkSideDecals[(int)blockColor][p.projectIdxID] = p;
                    lightSideProjects[p.projectIdxID] = p;
                    darkSideProjects[p.projectIdxID] = p;
                    break;
                    
            }
        }
        // enemyID not the index of the activeBosses Option
        private void AddEnemyToLookup(Enemy enemy) {
            // The slot comes from EnemyUtilities' entry for the enemy type, not from the enemy's
            // id. A later enemy with the same slot replaces the earlier one.
            EnemyUtilities.EnemyInfo info = EnemyUtilities.InfoLookup[enemy.enemyType];
            Project.Side side = enemy.side;
            // A side value other than these three leaves both tables unchanged.
            switch (side){
                case Project.Side.Neutral:
                    lightSideEnemies[info.optionIdx] = enemy;
                    darkSideEnemies[info.optionIdx] = enemy;
                    break;
                case Project.Side.Light:
                    lightSideEnemies[info.optionIdx] = enemy;
                    break;
                case Project.Side.Dark:
                    darkSideEnemies[info.optionIdx] = enemy;
                    break;
            }
        }

        public Project[][] GetAutoSkinsForSide(Project.Side side){
            return (side != Project.Side.Dark)? darkSideAutoskins : lightSideAutoskins;
        }
        public Dictionary<int, Project>[] GetDecalsForSide(Project.Side side){
            return (side != Project.Side.Dark)? darkSideDecals : lightSideDecals;
        }
        public Enemy[] GetEnemiesForSide(Project.Side side){
            return (side != Project.Side.Dark)? darkSideEnemies : lightSideEnemies;
        }
    }
}

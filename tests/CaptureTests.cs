/*
 * These tests check the board capture, which takes camera frames, classifies a 13×13 grid of block
 * colours and copies it into the builder's room. The camera's frames are read from the image file
 * that WebCamTexture.imagePath names. Setting the path before boot picks the first picture, and
 * changing it mid-test swaps what the camera sees. Board is the expected grid: 169 bytes, one
 * BlockColor value per cell, matched against the room, the saved game.json, the test scene's
 * textures and the SVM model. The last tests build OpenCV Mats by hand to drive ColorClassifier
 * and LogoComparer directly, with no scene.
 */
using System.IO;
using System.Linq;
using GameBuilder;
using GarvaRio;
using OpenCVForUnity;
using SVMCapture;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class CaptureTests : PlayTest
{
    // The shipped board's 13×13 blocks, as board.png shows them.
    static readonly byte[] Board = Room(".............", "..W......Y...", ".............", "...BBBB......", ".............", "........GGG..",
        "K.....P......", "RR.......OO..", "RR...........", "RRR.....RRRRR", "RRRR...RRRRRR", "RRRRRRRRRRRRR", "RRRRRRRRRRRRR");

    /// <summary>
    /// The controller is looked up again on each access, so it comes from whichever scene is loaded
    /// at the time.
    /// </summary>
    static CaptureButtonController Button => Object.FindObjectOfType<CaptureButtonController>();

    /// <summary>
    /// Every later frame is read from this file until the path changes again.
    /// </summary>
    static void Camera(string image) => WebCamTexture.imagePath = StreamingAssets + "/Capture/" + image;

    // Into capture from the map: the shutter closes, the feed starts, the shutter opens; the board's colours classified.
    static void CaptureBoard()
    {
        Click("CaptureButton");
        // Checking that the button went inactive first proves the click took effect. The test then
        // waits up to 8 seconds for the button to come back and runs one more second of frames.
        Assert.False(Button.isActive);
        Assert.True(Player.RunUntil(() => Button.isActive, 8));
        Player.Run(1f);
    }

    [Fact]
    public void TheBuildersCaptureCopiesTheBoardsBlocksIntoTheRoomAndSavesIt()
    {
        Camera("board.png");
        BootHome();
        var game = new Game();
        game.SetLocale(Locale.TatooineB);
        game.SetTitle("Board Game");
        Assert.True(game.Save());
        Open("GameBuilder");
        Click("MyGamesButton");
        Click("Board Game");
        Click("EditGameButton");
        Player.Run(1f);

        CaptureBoard();
        Assert.True(Object.FindObjectOfType<Capture>().isActive);
        // While capture is open the map is hidden by a zero scale; after capture closes it is back
        // to scale one.
        Assert.Equal(Vector3.zero, GameObject.Find("MapVisualizer").transform.localScale);
        // A second tap on the capture button copies the grid into the room and closes capture
        // within 5 seconds.
        Click("CaptureButton");
        Assert.True(Player.RunUntil(() => !Object.FindObjectOfType<Capture>().isActive, 5));
        Player.Run(2f);
        Level room = Object.FindObjectOfType<BuildManager>().GetCurrentLevel();
        // The room's wireframe must equal Board byte for byte, all 169 cells.
        Assert.Equal(Board, room.wireframe);
        // The room is rebuilt: its red blocks take the planet's auto-skin.
        Assert.NotNull(room.GetProjectAtLocation(new GridLocation(0, 0)));
        Assert.Equal(Vector3.one, GameObject.Find("MapVisualizer").transform.localScale);
        // The game is read back from disk, so the room reached the saved file and not only memory.
        Assert.Equal(Board, new Game(File.ReadAllText(Game.MyProjectPath() + "/" + game.id + "/" + Game.Filename)).levels[Level.DefaultLocation].wireframe);
    }

    // Home, the builder, a new game on Mos Eisley with Luke, its map.
    static void NewGameInBuilder()
    {
        BootHome();
        Open("GameBuilder");
        Click("MyGamesButton");
        Click("CreateButton");
        Click("MosEisley");
        Player.Run(1f);
        Click("NextButton");
        Click("LukeButton");
        Click("ConfirmTitleButton");
        Player.Run(1f);
    }

    // The close button quits capture back to the room.
    static void CloseCapture()
    {
        Click("CloseCaptureButton");
        // The capture button is active again after closing, and the close button is hidden by a
        // zero scale.
        Assert.True(Player.RunUntil(() => !Object.FindObjectOfType<Capture>().isActive, 5));
        Player.Run(2f);
        Assert.True(Button.isActive);
        Assert.Equal(Vector3.zero, GameObject.Find("CloseCaptureButton").transform.localScale);
    }

    [Fact]
    public void WithoutABoardInViewTheHintShowsTheButtonStaysOffAndCloseQuitsCapture()
    {
        Camera("table.png");
        NewGameInBuilder();

        Click("CaptureButton");
        Player.Run(5f);
        Assert.False(Button.isActive);
        // With no board in view, the hint text is fully opaque after 5 seconds.
        Assert.Equal(1f, GameObject.Find("FitBoardText").GetComponent<TMPro.TextMeshProUGUI>().color.a);
        CloseCapture();
    }

    [Fact]
    public void ClosingCaptureStopsTheCameraAndASecondCaptureOpensAndClosesAgain()
    {
        Camera("table.png");
        NewGameInBuilder();

        Click("CaptureButton");
        Player.Run(5f);
        // The private _cameraTex field is read by reflection so the test can check that this very
        // texture stops playing when capture closes.
        var camera = (WebCamTexture)typeof(VideoFeedController).GetField("_cameraTex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(Object.FindObjectOfType<VideoFeedController>());
        Assert.True(camera.isPlaying);
        CloseCapture();
        Assert.False(camera.isPlaying);
        // The second capture runs on the same setup and must open and close just as the first did.
        Click("CaptureButton");
        Player.Run(5f);
        CloseCapture();
    }

    [Fact]
    public void WithNoCameraCloseQuitsCapture()
    {
        // With the path cleared no image is set, and capture must still open and close.
        WebCamTexture.imagePath = null;
        NewGameInBuilder();

        Click("CaptureButton");
        Player.Run(5f);
        CloseCapture();
    }

    [Fact]
    public void ABoardSwappedWithinACaptureGoesIntoTheRoom()
    {
        // The second board: board.png with the grid's red blocks (the rows above the strip) turned green.
        var image = new Texture2D(2, 2);
        image.LoadImage(File.ReadAllBytes(StreamingAssets + "/Capture/board.png"));
        Color32[] pixels = image.GetPixels32();
        // GetPixels32 starts at the bottom row, so starting at index 145 × width skips the bottom
        // 145 rows. Only pixels exactly equal to the red colour are swapped for the exact green
        // one.
        for (int i = 145 * image.width; i < pixels.Length; i++)
            if (pixels[i].Equals(new Color32(248, 79, 94, 255))) pixels[i] = new Color32(45, 208, 59, 255);
        image.SetPixels32(pixels);
        string second = Application.persistentDataPath + "/board2.png";
        File.WriteAllBytes(second, image.EncodeToPNG());
        // board.txt is copied next to the new image under the same base name.
        File.Copy(StreamingAssets + "/Capture/board.txt", Path.ChangeExtension(second, ".txt"));
        Camera("board.png");
        NewGameInBuilder();

        CaptureBoard();
        // Six frames more: the classifier's 35-frame round then lights the button soon after the next board is found.
        Player.Step(6);
        Camera("table.png");
        Player.Run(1f);
        // With the table in view for a second, the button goes off, so the next board must be
        // found again.
        Assert.False(Button.isActive);
        WebCamTexture.imagePath = second;
        // With the second board in view, the button must light within 2 seconds.
        Assert.True(Player.RunUntil(() => Button.isActive, 2));
        Player.Run(0.2f);
        Click("CaptureButton");
        // Every red cell of Board turned green shows the swapped board went in, not the first one.
        Assert.Equal(Board.Select(b => b == (byte)BlockColor.Red ? (byte)BlockColor.Green : b), Object.FindObjectOfType<BuildManager>().GetCurrentLevel().wireframe);
    }

    [Fact]
    public void ALockedPlanetsBoardUnlockCapturesABoardAndUnlocksEveryPlanetAndHero()
    {
        Camera("board.png");
        BootHome();
        Open("Story");
        Click("EchoBase");
        Player.Run(1f);
        Click("UnlockButton");
        // The unlock button leads from the locked planet into GameBuilder within 5 seconds.
        Assert.True(Player.RunUntil(() => Active == "GameBuilder", 5));
        Player.Run(1f);

        Click("YesButton");
        Player.Run(1f);
        Assert.IsType<Map>(BuildStateController.Instance.currentMode);
        CaptureBoard();
        Click("CaptureButton");
        // The ?. makes a missing panel compare as a null Vector3? to Vector3.one, which gives
        // false instead of throwing.
        Assert.True(Player.RunUntil(() => GameObject.Find("SuccessPanel")?.transform.localScale == Vector3.one, 8));
        var unlocks = new Unlocks();
        // Unlocks are read back from the prefs string the capture wrote.
        unlocks.Load(PrefsManager.Instance.unlocks);
        Assert.True(unlocks.IsAllUnlocked());

        Open("Story");
        // Each of the five planet images shows plain white.
        foreach (string planet in new[] { "MosEisley", "DetentionBlock", "EchoBase", "JabbasPalace", "TreetopVillage" })
            Assert.Equal(Color.white, GameObject.Find(planet).GetComponent<Image>().color);
    }

    [Fact]
    public void TheCalibrationSceneFindsTheChessboardTakesASampleAndCalibrates()
    {
        Camera("chessboard.png");
        Boot();
        Open("Calibration");
        // The sample button turns interactable once the chessboard is found, within 3 seconds.
        Assert.True(Player.RunUntil(() => GameObject.Find("TakeSampleButton").GetComponent<UnityEngine.UI.Button>().interactable, 3));
        Click("TakeSampleButton");
        Assert.Equal("1", GameObject.Find("SampleCount").GetComponent<Text>().text);
        Click("CalibrateButton");
        // The private _cameraMatrix is read by reflection; an OpenCV camera matrix has 3 rows.
        var camera = (Mat)typeof(CalibrationTest).GetField("_cameraMatrix", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(Object.FindObjectOfType<CalibrationTest>());
        Assert.Equal(3, camera.rows());
        Assert.NotNull(GameObject.Find("CORNERSDisplay").GetComponent<RawImage>().texture);
    }

    [Fact]
    public void TheCaptureTestSceneShowsTheClassifiedGridTheLogosTheVerifiedFramesAndTheRenderersTexture()
    {
        Camera("board.png");
        Boot();
        Open("CaptureTest");
        Player.Run(2f);
        var grid = (Texture2D)GameObject.Find("ClassifierDisplay").GetComponent<RawImage>().texture;
        // The palette is indexed by BlockColor byte value: 0 red, 3 green, 7 white and 8 blank, as
        // the later checks use them.
        Color32[] palette = { new Color32(248, 79, 94, 255), new Color32(249, 137, 58, 255), new Color32(252, 236, 39, 255), new Color32(45, 208, 59, 255),
            new Color32(98, 177, 231, 255), new Color32(120, 88, 176, 255), new Color32(237, 57, 189, 255), new Color32(255, 255, 255, 255), new Color32(53, 53, 53, 255) };
        // The classifier texture has one pixel per cell, so its 169 pixels follow Board's order,
        // each in its block's palette colour.
        Assert.Equal(Board.Select(b => palette[b]), grid.GetPixels32());
        // More than 10 frames must have been verified after 2 seconds of play.
        Assert.True(int.Parse(GameObject.Find("Count").GetComponent<Text>().text) > 10);
        Assert.NotNull(GameObject.Find("ReferenceLogo").GetComponent<RawImage>().texture);
        Assert.NotNull(GameObject.Find("CurrentLogo").GetComponent<RawImage>().texture);
        var rendered = (Texture2D)GameObject.Find("RendererDisplay").GetComponent<RawImage>().texture;
        // The renderer's grid, top left cell blank and bottom left red.
        Assert.Equal(palette[8], (Color32)rendered.GetPixel(12, rendered.height - 12));
        Assert.Equal(palette[0], (Color32)rendered.GetPixel(12, 12));
    }

    [Fact]
    public void TheSVMClassifierPredictsTheShippedBoardAsTheColorClassifierDoes()
    {
        Camera("board.png");
        Boot();
        Open("CaptureTest");
        Player.Run(2f);
        // The SVM reads the renderer's grid Mat and uses the shipped model text.
        var classifier = new SVMClassifier(Object.FindObjectOfType<CaptureRenderer>().gridMat, File.ReadAllText(StreamingAssets + "/SVM/Models/capture_model.txt"));
        var predicted = new byte[13, 13];
        classifier.PredictAllColors(predicted);
        var classified = new byte[169];
        Object.FindObjectOfType<CaptureController>().CopyLatestColors(classified);
        Assert.Equal(Board, classified);
        // The flat arrays are ordered column-fastest: flat index i is cell (i % 13, i / 13), so i
        // = 14 is predicted[1, 1].
        Assert.Equal(classified, Enumerable.Range(0, 169).Select(i => predicted[i % 13, i / 13]));
    }

    // Rows r0..r1 and columns c0..c1 of an RGB Mat in one colour.
    static Mat Fill(Mat mat, int r0, int r1, int c0, int c1, Color32 rgb)
    {
        // submat is a view into mat, so put writes into the original. Row and column ends are
        // exclusive.
        Mat area = mat.submat(r0, r1, c0, c1);
        // The RGB triple is repeated once per pixel and flattened. Filling a 40×40 area writes
        // 1600 pixels, or 4800 bytes.
        area.put(0, 0, Enumerable.Repeat(new[] { rgb.r, rgb.g, rgb.b }, (r1 - r0) * (c1 - c0)).SelectMany(p => p).ToArray());
        return mat;
    }

    [Fact]
    public void TheClassifierTellsWhiteFromBlankByLightnessAndKeepsEachCellsModeOverItsWindow()
    {
        // The registers along the strip's bottom in reverse, White first; a blank patch; a grid of blank cells but three.
        Color32[] palette = { new Color32(248, 79, 94, 255), new Color32(249, 137, 58, 255), new Color32(252, 236, 39, 255), new Color32(45, 208, 59, 255),
            new Color32(98, 177, 231, 255), new Color32(120, 88, 176, 255), new Color32(237, 57, 189, 255), new Color32(255, 255, 255, 255), new Color32(53, 53, 53, 255) };
        Mat strip = Mat.zeros(320, 320, CvType.CV_8UC3);
        // The bottom 40 rows become eight 40-wide patches. Patch i gets palette[7 - i], so columns
        // 0 to 40 are white and columns 280 to 320 are red.
        for (int i = 0; i < 8; i++) Fill(strip, 280, 320, i * 40, (i + 1) * 40, palette[7 - i]);
        // 312 is 13 cells of 24 pixels. The grid starts all blank, then its top-left three cells
        // get light grey, darker grey and red.
        Mat grid = Fill(new Mat(312, 312, CvType.CV_8UC3), 0, 312, 0, 312, palette[8]);
        Fill(grid, 0, 24, 0, 24, new Color32(220, 220, 220, 255));
        Fill(grid, 0, 24, 24, 48, new Color32(150, 150, 150, 255));
        Fill(grid, 0, 24, 48, 72, palette[0]);
        var classifier = new ColorClassifier();
        int full = 0;
        classifier.OnBufferFull += () => full++;
        // The third Mat is a 24×24 blank patch.
        classifier.InitAll(strip, grid, Fill(new Mat(24, 24, CvType.CV_8UC3), 0, 24, 0, 24, palette[8]));

        var colors = new byte[13, 13];
        Assert.True(classifier.ClassifyAllColors(colors, true));
        // The window filled with this frame shows from the next.
        Assert.False(classifier.ClassifyAllColors(colors, false));
        // The image's top row is the room's row 12; light grey passes for white, a darker one for blank.
        Assert.Equal((byte)BlockColor.White, colors[0, 12]);
        Assert.Equal((byte)BlockColor.Blank, colors[1, 12]);
        Assert.Equal((byte)BlockColor.Red, colors[2, 12]);
        Assert.Equal((byte)BlockColor.Blank, colors[5, 5]);

        // A cell turned green stays red until green holds the most of the last 35 frames.
        Fill(grid, 0, 24, 48, 72, palette[3]);
        // The window of 35 frames held red from the first two calls. After 17 green frames the
        // window holds 17 green and 18 red, so the cell stays red. The 18th green frame tips it to
        // 18 green against 17 red.
        for (int frame = 0; frame < 17; frame++) classifier.ClassifyAllColors(colors, false);
        Assert.Equal((byte)BlockColor.Red, colors[2, 12]);
        classifier.ClassifyAllColors(colors, false);
        Assert.Equal((byte)BlockColor.Green, colors[2, 12]);
        for (int frame = 0; frame < 17; frame++) classifier.ClassifyAllColors(colors, false);
        // That makes 37 classify calls in all, which must raise OnBufferFull exactly twice.
        Assert.Equal(2, full);
    }

    [Fact]
    public void TheLogoVerifiesOnlyWhenEnoughOfItsPixelsMatch()
    {
        var logo = new GameObject("Logo", typeof(LogoComparer)).GetComponent<LogoComparer>();
        var texture = Resources.Load<Texture2D>("Capture/Logo");
        Prefabs.Set(logo, "_logoTexture", texture);
        Prefabs.Set(logo, "_logoWidth", 64);
        // The sampler is filled from the logo texture itself, so with the threshold at 0.9 the
        // unchanged copy verifies.
        Prefabs.Set(logo, "_logoHeight", 32);
        logo.threshold = 0.9f;
        var sampler = new Mat(32, 64, CvType.CV_8UC4);
        OpenCVForUnity.Utils.fastTexture2DToMat(texture, sampler);
        logo.Initialize(sampler);
        Assert.True(logo.VerifyLogo());

        // A quarter of the logo covered: too few pixels match.
        sampler.submat(0, 32, 0, 16).setTo(new Scalar(255));
        // Columns 0 to 16 are a quarter of the 64-pixel width, so at most three quarters of the
        // pixels still match, below 0.9.
        Assert.False(logo.VerifyLogo());
    }
}

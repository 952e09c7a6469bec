/*
 * Declares the fixed value sets for GarvaRio: a palette of opaque colours, power-up kinds, project
 * kinds, slice kinds, story behaviours and visibility states. Each palette member's name spells
 * out its red, green, blue and alpha bytes, and every alpha is 255. Members take implicit integer
 * values from 0 in declaration order, so inserting or moving a member renumbers every member after
 * it.
 */
namespace GarvaRio
{
    /// <summary>
    /// The default PaletteColor, value 0, is RGBA_248_79_94_255, so an unassigned field holds that
    /// colour.
    /// </summary>
    public enum PaletteColor
    {
        RGBA_248_79_94_255,
        RGBA_249_137_58_255,
        RGBA_252_236_39_255,
        RGBA_45_208_59_255,
        RGBA_98_177_231_255,
        RGBA_120_88_176_255,
        RGBA_237_57_189_255,
        RGBA_255_255_255_255,

        //Black
        RGBA_0_0_0_255,

        //Grey
        RGBA_139_146_150_255,
        RGBA_199_203_206_255,

        //Dark Blue
        RGBA_20_4_113_255,

        //Blue
        RGBA_5_50_253_255,
        RGBA_0_143_253_255,
        RGBA_65_204_253_255,
        RGBA_177_236_253_255,
        RGBA_142_84_70_255, //Brown, put in bad spot. Oops.

        RGBA_0_157_253_255,
        RGBA_123_158_253_255,
        RGBA_200_199_253_255,
        RGBA_82_67_207_255,
        RGBA_125_102_253_255,
        RGBA_173_146_253_255,
        RGBA_228_199_253_255,
        RGBA_167_137_157_255,
        RGBA_230_55_220_255,
        RGBA_255_148_253_255,
        RGBA_254_200_252_255,
        RGBA_189_27_53_255,
        RGBA_236_40_115_255,
        RGBA_255_115_172_255,
        RGBA_247_205_230_255,

        //Orange
        RGBA_188_34_0_255,  //Red/Orange
        RGBA_255_80_0_255,
        RGBA_255_142_107_255,
        RGBA_247_217_193_255,
        RGBA_160_39_0_255,
        RGBA_236_118_30_255,
        RGBA_253_229_193_255,
        RGBA_100_63_0_255,
        RGBA_187_146_0_255,
        RGBA_254_195_0_255,
        RGBA_253_222_150_255,
        RGBA_110_31_16_255,

        //Greens
        RGBA_0_192_0_255,
        RGBA_198_245_28_255,
        RGBA_226_247_139_255,
        RGBA_86_33_29_255,
        RGBA_0_179_0_255,
        RGBA_101_219_107_255,
        RGBA_194_246_138_255,
        RGBA_0_105_0_255,
        RGBA_0_179_90_255,
        RGBA_99_245_172_255,
        RGBA_188_242_224_255,
        RGBA_0_81_107_255,
        RGBA_0_153_165_255,
        RGBA_0_235_234_255,
        RGBA_0_248_253_255,

        //Yellows
        RGBA_246_255_0_255,

        //YetMoreGrey
        RGBA_41_41_41_255,
        RGBA_103_103_103_255,

        RGBA_214_207_207_255,

        RGBA_19_55_114_255,
    }

    public enum PowerUp
    {
        HealthBoost,
        Bombs,
        Key
    }

    /// <summary>
    /// None comes first and so is 0, which is what an unassigned ProjectType holds.
    /// </summary>
    public enum ProjectType
    {
        None,
        Board,
        Animation,
        Background,
        Level,
        Character,
        Game,
        Enemy
    }

    /// <summary>
    /// Decal is 0 and so is the default SliceType.
    /// </summary>
    public enum SliceType
    {
        Decal,
        AutoSkin,
        GameBackground,
        RoomBackground
    }

    /// <summary>
    /// None is 0, which a default StoryBehavior holds.
    /// </summary>
    public enum StoryBehavior
    {
        None,
        Checkpoint,
        EndFlag
    }

    /// <summary>
    /// Visible is 0, so a default Visibility value is Visible.
    /// </summary>
    public enum Visibility
    {
        Visible,
        Hidden,
        Collapsed,
        Expanded
    }
}

/*
 * Audio groups used to tell SFX apart from Music.
 */
namespace Audio
{
    public enum AudioGroup
    {
        SFX,
        Music,
    }
}

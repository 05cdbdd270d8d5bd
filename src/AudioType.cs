/// <summary>
/// How AudioManager.AttachSound plays a clip. Declared in the global namespace, so it wins over
/// UnityEngine.AudioType in every file that has "using UnityEngine;".
/// </summary>
public enum AudioType
{
    Music,
    LoopingSoundEffect,
    Ambient,
    SoundEffect,
    Jingle
}

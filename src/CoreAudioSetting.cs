using RalveTor.CCTools;

public class CoreAudioSetting
{
    private const string Volume = "Volume";

    /// <summary>
    /// The music volume from 0 to 100; 100 when none is stored.
    /// </summary>
    public static int VolumeValue
    {
        get
        {
            return CCLocalStorageAPI.Contian(Volume) ? CCLocalStorageAPI.GET<int>(Volume) : 100;
        }
    }
}

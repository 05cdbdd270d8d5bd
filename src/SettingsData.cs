using System.Globalization;

/// <summary>
/// The player's options, saved by GameManager as one string under "SettingsData". It is a struct,
/// so GameManager.settings holds a value before the settings are loaded. The four quality values
/// cycle: stepping past the last entry goes back to 0. Each has two entries, 0 low / off and
/// 1 high / on.
/// </summary>
public struct SettingsData
{
    const int QualityEntries = 2;

    public float BGMVolume;
    public float SFXVolume;
    public float AmbientVolume;
    public bool Tutorials;

    int visualQuality;
    int postProcessQuality;
    int filmEffect;
    int backgroundQuality;

    public int VisualQuality
    {
        get { return visualQuality; }
        set { visualQuality = value % QualityEntries; }
    }

    public int PostProcessQuality
    {
        get { return postProcessQuality; }
        set { postProcessQuality = value % QualityEntries; }
    }

    public int FilmEffect
    {
        get { return filmEffect; }
        set { filmEffect = value % QualityEntries; }
    }

    public int BackgroundQuality
    {
        get { return backgroundQuality; }
        set { backgroundQuality = value % QualityEntries; }
    }

    /// <summary>
    /// Full volumes, tutorials on, every quality high.
    /// </summary>
    public static SettingsData Default
    {
        get
        {
            return new SettingsData
            {
                BGMVolume = 1f,
                SFXVolume = 1f,
                AmbientVolume = 1f,
                Tutorials = true,
                VisualQuality = 1,
                PostProcessQuality = 1,
                FilmEffect = 1,
                BackgroundQuality = 1
            };
        }
    }

    /// <summary>
    /// Reads a string written by SerializeData; an empty string gives the defaults. The version
    /// is not needed by this format, so any version is read the same way.
    /// </summary>
    public static SettingsData DeserializeData(string data, int version)
    {
        if (string.IsNullOrEmpty(data))
        {
            return Default;
        }

        string[] values = data.Split(';');
        return new SettingsData
        {
            BGMVolume = float.Parse(values[0], CultureInfo.InvariantCulture),
            SFXVolume = float.Parse(values[1], CultureInfo.InvariantCulture),
            AmbientVolume = float.Parse(values[2], CultureInfo.InvariantCulture),
            Tutorials = values[3] == "1",
            VisualQuality = int.Parse(values[4], CultureInfo.InvariantCulture),
            PostProcessQuality = int.Parse(values[5], CultureInfo.InvariantCulture),
            FilmEffect = int.Parse(values[6], CultureInfo.InvariantCulture),
            BackgroundQuality = int.Parse(values[7], CultureInfo.InvariantCulture)
        };
    }

    /// <summary>
    /// The values in a fixed order, separated by ';', numbers in the invariant culture, e.g.
    /// "1;0.5;1;1;1;0;1;1".
    /// </summary>
    public string SerializeData()
    {
        return string.Join(";", new[]
        {
            BGMVolume.ToString("R", CultureInfo.InvariantCulture),
            SFXVolume.ToString("R", CultureInfo.InvariantCulture),
            AmbientVolume.ToString("R", CultureInfo.InvariantCulture),
            Tutorials ? "1" : "0",
            VisualQuality.ToString(CultureInfo.InvariantCulture),
            PostProcessQuality.ToString(CultureInfo.InvariantCulture),
            FilmEffect.ToString(CultureInfo.InvariantCulture),
            BackgroundQuality.ToString(CultureInfo.InvariantCulture)
        });
    }
}

/*
 * Binds the Image section and turns its fields into repository-and-tag specs for three container
 * images. Each spec's repository is the registry joined to the image repository with a slash:
 * registry r.io and repository qm give r.io/qm. The Pmt tag falls back to the obsolete PmtVersion
 * value, so either key can supply it. Validate checks only the fields it lists.
 */
namespace UiPath.ProcessMining.Core.Model.Config;

public record ImageSpec(string Repository, string Tag);

public class ImageOptions
{
    public const string SectionName = "Image";

    public string Registry { get; set; } = string.Empty;

    public string QmRepository { get; set; } = string.Empty;

    public string QmTag { get; set; } = string.Empty;

    public string DbtRepository { get; set; } = string.Empty;
    
    public string DbtTag { get; set; } = string.Empty;
    
    public string PmtRepository { get; set; } = string.Empty;
    
    private string _pmtVersion = string.Empty;
    
    private string _pmtTag = string.Empty;
    public string PmtTag
    {
        // PmtTag wins whenever it is non-empty. If PmtTag is null or empty, the PmtVersion value
        // is used instead, even if that is empty too.
        get => string.IsNullOrEmpty(_pmtTag) ? _pmtVersion : _pmtTag;
        set => _pmtTag = value;
    }

    /// <summary>
    /// Each access builds a new spec from the current field values. Empty fields still produce a
    /// spec, for example "/" with an empty tag.
    /// </summary>
    public ImageSpec QmImageSpec => new(Registry + "/" + QmRepository, QmTag);
    public ImageSpec PmtImageSpec => new(Registry + "/" + PmtRepository, PmtTag);
    public ImageSpec DbtImageSpec => new(Registry + "/" + DbtRepository, DbtTag);

    [Obsolete("Use PmtTag instead")]
    public string PmtVersion
    {
        get => _pmtVersion;
        set => _pmtVersion = value;
    }

    /// <summary>
    /// Throws an exception if the options are not valid.
    /// </summary>
    public void Validate()
    {
        // Throws at the first empty field, in this order. DbtTag and PmtTag are not checked, so a
        // passing call does not guarantee that those two specs have tags.
        if (string.IsNullOrEmpty(Registry))
        {
            throw new MissingFieldException($"{nameof(ImageOptions)}.{nameof(Registry)}");
        }

        if (string.IsNullOrEmpty(QmRepository))
        {
            throw new MissingFieldException($"{nameof(ImageOptions)}.{nameof(QmRepository)}");
        }

        if (string.IsNullOrEmpty(QmTag))
        {
            throw new MissingFieldException($"{nameof(ImageOptions)}.{nameof(QmTag)}");
        }
        

        if (string.IsNullOrEmpty(PmtRepository))
        {
            throw new MissingFieldException($"{nameof(ImageOptions)}.{nameof(PmtRepository)}");
        }

        if (string.IsNullOrEmpty(DbtRepository))
            throw new MissingFieldException($"{nameof(ImageOptions)}.{nameof(DbtRepository)}");

    }
}

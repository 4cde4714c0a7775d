/*
 * Converts raw appliance data into app values: gzip bytes into text, model names and codes into
 * ApplianceModel and back, and numeric filter-type codes into display names or filter enums. The
 * filter mappers are plain lookups that return NotSet or an empty string for null or unmatched
 * codes.
 */
namespace WellbeingMobile.Core.Common.Helpers;

using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using WellbeingMobile.Core.Exceptions;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

public static class Helper
{
    /// <summary>
    /// Decompresses a gzip byte array and reads it as text. Any failure, such as null or non-gzip
    /// input, is swallowed and gives an empty string, so callers can't tell an error from empty
    /// content.
    /// </summary>
    public static async Task<string> UnzipText(byte[] gzipdata)
    {
        try
        {

            using (var stream = new MemoryStream(gzipdata))
                using (var decompressionStream = new GZipStream(stream, CompressionMode.Decompress))
                    using (var reader = new StreamReader(decompressionStream))
                        return await reader.ReadToEndAsync();

        }
        catch
        {
        }

        return string.Empty;
    }

    /// <summary>
    /// Matches the whole name, ignoring case: "pureA9" gives PureA9, but "PUREA9 " with a trailing
    /// space gives Unknown. These are the same strings GetApplianceFriendlyName returns, so the two
    /// convert back and forth.
    /// </summary>
    public static ApplianceModel GetModelFromName(string modelName)
    {
        if (string.IsNullOrWhiteSpace(modelName))
        {
            return ApplianceModel.Unknown;
        }

        if (modelName.Equals("PUREA9", StringComparison.InvariantCultureIgnoreCase))
        {
            return ApplianceModel.PureA9;
        }
        else if (modelName.Equals("WELLA7", StringComparison.InvariantCultureIgnoreCase))
        {
            return ApplianceModel.PureA7;
        }
        else if (modelName.Equals("WELLA5", StringComparison.InvariantCultureIgnoreCase))
        {
            return ApplianceModel.PureA5;
        }
        else if (modelName.Equals("PUREi9", StringComparison.InvariantCultureIgnoreCase))
        {
            return ApplianceModel.PureI9;
        }

        return ApplianceModel.Unknown;
    }

    /// <summary>
    /// Several short codes share one model: "AX7" lowers to "ax7" and gives PureA7, while i8, rx8,
    /// i92 and rx92 all give PureI9. A null model throws, because ToLower is called on it.
    /// </summary>
    public static ApplianceModel GetModelFromAppliancesInfoModel(string model)
    {
        switch (model.ToLower())
        {
            case "a5":
                return ApplianceModel.PureA5;
            case "ax5":
                return ApplianceModel.PureA5;
            case "a7":
                return ApplianceModel.PureA7;
            case "ax7":
                return ApplianceModel.PureA7;
            case "a9":
                return ApplianceModel.PureA9;
            case "ax9":
                return ApplianceModel.PureA9;
            case "i9":
                return ApplianceModel.PureI9;
            case "rx9":
                return ApplianceModel.PureI9;
            case "i92":
                return ApplianceModel.PureI9;
            case "rx92":
                return ApplianceModel.PureI9;
            case "i8":
                return ApplianceModel.PureI9;
            case "rx8":
                return ApplianceModel.PureI9;
            default:
                return ApplianceModel.Unknown;
        }
    }

    /// <summary>
    /// Inverse of GetModelFromName; Unknown and any unlisted value give an empty string.
    /// </summary>
    public static string GetApplianceFriendlyName(this ApplianceModel applianceModel)
    {
        return applianceModel switch
        {
            ApplianceModel.PureA5 => "WELLA5",
            ApplianceModel.PureA7 => "WELLA7",
            ApplianceModel.PureA9 => "PUREA9",
            ApplianceModel.PureI9 => "PUREi9",
            _ => "",
        };
    }

    /// <summary>
    /// Each name has two codes 0x20 apart; for example, 0x42 and 0x62 both give "Protect 360". Null
    /// or other codes give an empty string. The names match MapPureA9FilterType case by case,
    /// except that 0x44 and 0x64 read "RFresh 360" while the enum value is Fresh360.
    /// </summary>
    public static string MapPureA9FilterTypeToName(int? filterType)
    {
        return filterType switch
        {
            0x40 => "Breeze 360",
            0x60 => "Breeze 360",
            0x41 => "Clean 360",
            0x61 => "Clean 360",
            0x42 => "Protect 360",
            0x62 => "Protect 360",
            0x43 => "Breathe 360",
            0x63 => "Breathe 360",
            0x44 => "RFresh 360",
            0x64 => "RFresh 360",
            0x45 => "Care 360",
            0x65 => "Care 360",
            _ => string.Empty,
        };
    }

    /// <summary>
    /// Only 0x30 to 0x33 are recognised; 0x34 or null gives an empty string.
    /// </summary>
    public static string MapPureA5ParticleFilterTypeToName(int? filterType)
    {
        return filterType switch
        {
            0x30 => "Breeze",
            0x31 => "Clean",
            0x32 => "Breathe",
            0x33 => "Care",
            _ => string.Empty,
        };
    }

    public static string MapPureA5CarbonFilterTypeToName(int? filterType)
    {
        return filterType switch
        {
            0xC0 => "Fresh",
            _ => string.Empty,
        };
    }

    /// <summary>
    /// A7 filters use the same codes and names as A5, so this method and the carbon one below just
    /// delegate.
    /// </summary>
    public static string MapPureA7ParticleFilterTypeToName(int? filterType)
    {
        return MapPureA5ParticleFilterTypeToName(filterType);
    }

    public static string MapPureA7CarbonFilterTypeToName(int? filterType)
    {
        return MapPureA5CarbonFilterTypeToName(filterType);
    }

    /// <summary>
    /// Uses the same code pairs as MapPureA9FilterTypeToName, and returns NotSet wherever that
    /// method returns an empty string.
    /// </summary>
    public static PureA9FilterType MapPureA9FilterType(int? filterType)
    {
        return filterType switch
        {
            0x40 => PureA9FilterType.Breeze360,
            0x60 => PureA9FilterType.Breeze360,
            0x41 => PureA9FilterType.Clean360,
            0x61 => PureA9FilterType.Clean360,
            0x42 => PureA9FilterType.Protect360,
            0x62 => PureA9FilterType.Protect360,
            0x43 => PureA9FilterType.Breathe360,
            0x63 => PureA9FilterType.Breathe360,
            0x44 => PureA9FilterType.Fresh360,
            0x64 => PureA9FilterType.Fresh360,
            0x45 => PureA9FilterType.Care360,
            0x65 => PureA9FilterType.Care360,
            _ => PureA9FilterType.NotSet,
        };
    }

    /// <summary>
    /// The same four codes as the A5 name mapper; any other code or null gives NotSet.
    /// </summary>
    public static PureA5ParticleFilterType MapPureA5ParticleFilterType(int? filterType)
    {
        return filterType switch
        {
            0x30 => PureA5ParticleFilterType.Breeze,
            0x31 => PureA5ParticleFilterType.Clean,
            0x32 => PureA5ParticleFilterType.Breathe,
            0x33 => PureA5ParticleFilterType.Care,
            _ => PureA5ParticleFilterType.NotSet,
        };
    }
    /// <summary>
    /// 0xC0 is the only recognised carbon code.
    /// </summary>
    public static PureA5CarbonFilterType MapPureA5CarbonFilterType(int? filterType)
    {
        return filterType switch
        {
            0xC0 => PureA5CarbonFilterType.Fresh,
            _ => PureA5CarbonFilterType.NotSet,
        };
    }
    /// <summary>
    /// Same codes as MapPureA5ParticleFilterType, but typed to the A7 enum.
    /// </summary>
    public static PureA7ParticleFilterType MapPureA7ParticleFilterType(int? filterType)
    {
        return filterType switch
        {
            0x30 => PureA7ParticleFilterType.Breeze,
            0x31 => PureA7ParticleFilterType.Clean,
            0x32 => PureA7ParticleFilterType.Breathe,
            0x33 => PureA7ParticleFilterType.Care,
            _ => PureA7ParticleFilterType.NotSet,
        };
    }
    public static PureA7CarbonFilterType MapPureA7CarbonFilterType(int? filterType)
    {
        return filterType switch
        {
            0xC0 => PureA7CarbonFilterType.Fresh,
            _ => PureA7CarbonFilterType.NotSet,
        };
    }
}

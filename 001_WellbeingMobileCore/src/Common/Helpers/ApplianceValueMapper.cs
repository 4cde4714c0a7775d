/*
 * Turns purifier sensor readings into display data: a colour band, a status and description pair
 * with a colour, legend rows for a scale, a gauge maximum, and tick values for a detail chart.
 * Every method branches first on the purifier model (EU, KRH, or US and ANZ together) and then on
 * the value type. The band limits are written out separately in MapValueToColor, GetScales and
 * GetMaxScaleValue, so a limit changed in one is not seen by the others. MapValue calls
 * MapValueToColor and turns the band into strings and a colour, while GetNerdViewScales picks a
 * chart top and hands it to DivideNumber. No mutable state is kept; colours and unit settings come
 * from the resolver on every read.
 */
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using MvvmMobile.Core.Mvvm.Api;
using System;
using System.Collections.Generic;
using static WellbeingMobile.Core.ViewModels.ApplianceControl.PurifierBase;

namespace WellbeingMobile.Core.Common.Helpers
{
    /// <summary>
    /// Every member is static and reads only its arguments plus the colour and app-data services
    /// resolved on demand.
    /// </summary>
    public static class ApplianceValueMapper
    {
        /// <summary>
        /// Status key returned when a reading has no band, such as the -1 sentinel in MapValue or a
        /// model and type pair that no branch handles.
        /// </summary>
        public static readonly StringKey DefaultsStatusString = StringKey.PlaceholderKey;
        /// <summary>
        /// Description key paired with DefaultsStatusString in every fallback tuple; both are
        /// initialised to the same StringKey.PlaceholderKey value.
        /// </summary>
        public static readonly StringKey DefaultsDescriptionString = StringKey.PlaceholderKey;
        /// <summary>
        /// Fixed top of the humidity chart in GetNerdViewScales; DivideNumber turns it into ticks
        /// 100, 80, 60, 40, 20, 0.
        /// </summary>
        private static readonly int HumidityMaxScale = 100;

        /// <summary>
        /// Top of the temperature chart: 50 when the stored unit is Celsius, else 125. If the
        /// app-data service or its MeasurementUnits is null, the null-conditional chain yields
        /// null, the comparison is false and 125 is used. DivideNumber then gives 50, 40, 30, 20,
        /// 10, 0 or 125, 100, 75, 50, 25, 0.
        /// </summary>
        private static int TemperatureMaxScale
        {
            get => AppDataService?.MeasurementUnits?.TempMeasurementUnit == TempMeasurementUnitType.Celsius
                ? 50
                : 125;
        }

        /// <summary>
        /// Each read calls Resolver.Resolve again rather than caching, so every colour placed in a
        /// tuple or scale row is fetched through the resolver at the moment it is built.
        /// </summary>
        private static IColors CoreColors => Resolver.Resolve<IColors>();
        /// <summary>
        /// Resolved on each read; only TemperatureMaxScale uses it.
        /// </summary>
        private static IAppDataService AppDataService => Resolver.Resolve<IAppDataService>();

        /// <summary>
        /// Each band is an upper limit that is not included. For EU PM2.5, 12 is Green and 13 is
        /// Yellow. The final &gt;= arm covers everything above, so no arm after it can be
        /// reached for an int. Negative values land in the first band.
        /// </summary>
        public static PurifierPm25Colors MapValueToColor(int value, PurifierValueType valueType, PurifierModel himalayaModel)
        {
            // The model is checked first; a model outside EU, KRH, US and ANZ skips every branch
            // and gets PurifierPm25Colors.None at the end.
            if(himalayaModel == PurifierModel.EU)
            {
                // PM1 shares the PM2.5 bands. Example: 35 falls in the < 36 arm and is Yellow,
                // while 36 is Orange.
                if(valueType == PurifierValueType.PM2_5 || valueType == PurifierValueType.PM1)
                {
                    // Arms are tried top to bottom, so their order matters. Example: 200 fails <
                    // 13, < 36, < 56 and < 151 and stops at < 251, giving Purple.
                    return value switch
                    {
                        < 13 => PurifierPm25Colors.Green,
                        < 36 => PurifierPm25Colors.Yellow,
                        < 56 => PurifierPm25Colors.Orange,
                        < 151 => PurifierPm25Colors.Red,
                        < 251 => PurifierPm25Colors.Purple,
                        >= 251 => PurifierPm25Colors.Maroon,
                    };
                }
                else if(valueType == PurifierValueType.PM10)
                {
                    // EU PM10 uses wider bands than PM2.5: 20 is Green, 21 Yellow, 400 Purple and
                    // 401 Maroon.
                    return value switch
                    {
                        < 21 => PurifierPm25Colors.Green,
                        < 56 => PurifierPm25Colors.Yellow,
                        < 91 => PurifierPm25Colors.Orange,
                        < 241 => PurifierPm25Colors.Red,
                        < 401 => PurifierPm25Colors.Purple,
                        >= 401 => PurifierPm25Colors.Maroon,
                    };
                }
                else if(valueType == PurifierValueType.TVOC)
                {
                    // TVOC has five bands and no Maroon; 149 is Green and 150 is already Yellow.
                    return value switch
                    {
                        < 150 => PurifierPm25Colors.Green,
                        < 500 => PurifierPm25Colors.Yellow,
                        < 1500 => PurifierPm25Colors.Orange,
                        < 5000 => PurifierPm25Colors.Red,
                        >= 5000 => PurifierPm25Colors.Purple,
                    };
                }
                else
                {
                    // Any other type under EU, such as Temp, Humidity or ECO2, has no colour band.
                    return PurifierPm25Colors.None;
                }
            }
            else if(himalayaModel == PurifierModel.KRH)
            {
                // KRH uses four bands that start at Blue and never returns Yellow, Purple or
                // Maroon. Example: 15 is Blue, 16 Green, 76 Red.
                if(valueType == PurifierValueType.PM2_5 || valueType == PurifierValueType.PM1)
                {
                    return value switch
                    {
                        < 16 => PurifierPm25Colors.Blue,
                        < 36 => PurifierPm25Colors.Green,
                        < 76 => PurifierPm25Colors.Orange,
                        >= 76 => PurifierPm25Colors.Red,
                    };
                }
                else if (valueType == PurifierValueType.PM10)
                {
                    // KRH PM10: 25 is Blue, 26 and 55 are Green, 56 is Orange, 121 and above are
                    // Red.
                    return value switch
                    {
                        < 26 => PurifierPm25Colors.Blue,
                        < 56 => PurifierPm25Colors.Green,
                        < 121 => PurifierPm25Colors.Orange,
                        >= 121 => PurifierPm25Colors.Red,
                    };
                }
                else if (valueType == PurifierValueType.TVOC)
                {
                    // KRH TVOC tops out at Red for 1500 and above; MapValue adds its own Purple
                    // case for readings over 5000.
                    return value switch
                    {
                        < 150 => PurifierPm25Colors.Blue,
                        < 500 => PurifierPm25Colors.Green,
                        < 1500 => PurifierPm25Colors.Orange,
                        >= 1500 => PurifierPm25Colors.Red,
                    };
                }
            }
            else if(himalayaModel == PurifierModel.US || himalayaModel == PurifierModel.ANZ)
            {
                // US and ANZ share every table. Their PM2.5 bands equal the EU ones; only PM10
                // differs.
                if(valueType == PurifierValueType.PM2_5 || valueType == PurifierValueType.PM1)
                {
                    return value switch
                    {
                        < 13 => PurifierPm25Colors.Green,
                        < 36 => PurifierPm25Colors.Yellow,
                        < 56 => PurifierPm25Colors.Orange,
                        < 151 => PurifierPm25Colors.Red,
                        < 251 => PurifierPm25Colors.Purple,
                        >= 251 => PurifierPm25Colors.Maroon,
                    };
                }
                else if(valueType == PurifierValueType.PM10)
                {
                    // US PM10 limits: 54 is Green, 55 Yellow, 424 Purple, 425 Maroon.
                    return value switch
                    {
                        < 55 => PurifierPm25Colors.Green,
                        < 155 => PurifierPm25Colors.Yellow,
                        < 255 => PurifierPm25Colors.Orange,
                        < 355 => PurifierPm25Colors.Red,
                        < 425 => PurifierPm25Colors.Purple,
                        >= 425 => PurifierPm25Colors.Maroon,
                    };
                }
                else if(valueType == PurifierValueType.TVOC)
                {
                    // Same TVOC bands as EU.
                    return value switch
                    {
                        < 150 => PurifierPm25Colors.Green,
                        < 500 => PurifierPm25Colors.Yellow,
                        < 1500 => PurifierPm25Colors.Orange,
                        < 5000 => PurifierPm25Colors.Red,
                        >= 5000 => PurifierPm25Colors.Purple,
                    };
                }
            }
            // Reached by an unhandled model, or by a KRH, US or ANZ type other than PM1, PM2.5,
            // PM10 and TVOC.
            return PurifierPm25Colors.None;
        }

        /// <summary>
        /// Returns a status key, a description key and a colour for one reading. -1 means no
        /// reading and is answered before any banding. Otherwise the band from MapValueToColor is
        /// translated through a table chosen first by type (TVOC or not), then by model. The same
        /// band can carry different words: KRH Green is Average for particles but Good for TVOC,
        /// and US and ANZ use their own status keys with the shared description keys.
        /// </summary>
        public static Tuple<StringKey, StringKey, Color> MapValue(int value, PurifierValueType valueType, PurifierModel purifierModel)
        {
            // Only exactly -1 is the sentinel; any other negative value goes through
            // MapValueToColor and lands in the lowest band of a supported type.
            if(value == -1)
            {
                // The no-reading tuple uses CoreColors.Primary, not the gray used by every other
                // fallback.
                return Tuple.Create(DefaultsStatusString, DefaultsDescriptionString, CoreColors.Primary);
            }
            var purifierPm25Colors = MapValueToColor(value, valueType, purifierModel);

            // TVOC is checked before the model because its status wording differs from the
            // particle wording for the same colours.
            if (valueType == PurifierValueType.TVOC)
            {
                if(purifierModel == PurifierModel.KRH)
                {
                    // MapValueToColor never gives Purple for KRH TVOC, so this override is the
                    // only way into the Purple arm: 5001 becomes Purple (Bad), while 5000 stays
                    // Red (VeryPoor).
                    purifierPm25Colors = value > 5000 ? PurifierPm25Colors.Purple : purifierPm25Colors;
                    // The Purple arm reuses HimalayaPmValueRed, so a KRH TVOC reading above 5000
                    // differs from the Red band only in its text.
                    return purifierPm25Colors switch
                    {
                        PurifierPm25Colors.Blue =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusVeryGood,
                                StringKey.AirDimensionStatusDescriptionVeryGood,
                                CoreColors.HimalayaPmValueBlue),
                        PurifierPm25Colors.Green =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusGood,
                                StringKey.AirDimensionStatusDescriptionGood,
                                CoreColors.HimalayaPmValueGreen),
                        PurifierPm25Colors.Orange =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusPoor,
                                StringKey.AirDimensionStatusDescriptionPoor,
                                CoreColors.HimalayaPmValueOrange),
                        PurifierPm25Colors.Red =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusVeryPoor,
                                StringKey.AirDimensionStatusDescriptionVeryPoor,
                                CoreColors.HimalayaPmValueRed),
                        PurifierPm25Colors.Purple =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusBad,
                                StringKey.AirDimensionStatusDescriptionBad,
                                CoreColors.HimalayaPmValueRed),
                        _ => Tuple.Create(
                            DefaultsStatusString,
                            DefaultsDescriptionString,
                            CoreColors.HimalayaPmValueGray)
                    };
                }
                // EU, US and ANZ TVOC share this table; any other model also reaches it but
                // carries band None and ends in the gray default. No Maroon arm is needed because
                // TVOC bands stop at Purple.
                return purifierPm25Colors switch
                {
                    PurifierPm25Colors.Green =>
                         Tuple.Create(
                            StringKey.AirDimensionStatusVeryGood,
                            StringKey.AirDimensionStatusDescriptionVeryGood,
                            CoreColors.HimalayaPmValueGreen),
                    PurifierPm25Colors.Yellow =>
                         Tuple.Create(
                            StringKey.AirDimensionStatusGood,
                            StringKey.AirDimensionStatusDescriptionGood,
                            CoreColors.HimalayaPmValueYellow),
                    PurifierPm25Colors.Orange =>
                         Tuple.Create(
                            StringKey.AirDimensionStatusPoor,
                            StringKey.AirDimensionStatusDescriptionPoor,
                            CoreColors.HimalayaPmValueOrange),
                    PurifierPm25Colors.Red =>
                         Tuple.Create(
                            StringKey.AirDimensionStatusVeryPoor,
                            StringKey.AirDimensionStatusDescriptionVeryPoor,
                            CoreColors.HimalayaPmValueRed),
                    PurifierPm25Colors.Purple =>
                         Tuple.Create(
                            StringKey.AirDimensionStatusBad,
                            StringKey.AirDimensionStatusDescriptionBad,
                            CoreColors.HimalayaPmValuePurple),
                    _ => Tuple.Create(
                        DefaultsStatusString,
                        DefaultsDescriptionString,
                        CoreColors.HimalayaPmValueGray)
                };
            }
            else
            {
                // Particle readings and any other non-TVOC type, such as Temp, land here;
                // non-particle types carry band None and fall to the gray default of the model's
                // table.
                if(purifierModel == PurifierModel.EU)
                {
                    // Six bands map one to one onto six status levels, from VeryGood with Green up
                    // to VeryBad with Maroon.
                    return purifierPm25Colors switch
                    {
                        PurifierPm25Colors.Green =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusVeryGood,
                                StringKey.AirDimensionStatusDescriptionVeryGood,
                                CoreColors.HimalayaPmValueGreen),
                        PurifierPm25Colors.Yellow =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusGood,
                                StringKey.AirDimensionStatusDescriptionGood,
                                CoreColors.HimalayaPmValueYellow),
                        PurifierPm25Colors.Orange =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusPoor,
                                StringKey.AirDimensionStatusDescriptionPoor,
                                CoreColors.HimalayaPmValueOrange),
                        PurifierPm25Colors.Red =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusVeryPoor,
                                StringKey.AirDimensionStatusDescriptionVeryPoor,
                                CoreColors.HimalayaPmValueRed),
                        PurifierPm25Colors.Purple =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusBad,
                                StringKey.AirDimensionStatusDescriptionBad,
                                CoreColors.HimalayaPmValuePurple),
                        PurifierPm25Colors.Maroon =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusVeryBad,
                                StringKey.AirDimensionStatusDescriptionVeryBad,
                                CoreColors.HimalayaPmValueMaroon),
                        _ => Tuple.Create(
                            DefaultsStatusString,
                            DefaultsDescriptionString,
                            CoreColors.HimalayaPmValueGray)
                    };
                }
                else if(purifierModel == PurifierModel.KRH)
                {
                    // KRH shifts the particle wording down one step: Blue is Good and Green only
                    // Average. Band None from an unhandled type falls to gray.
                    return purifierPm25Colors switch
                    {
                        PurifierPm25Colors.Blue =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusGood,
                                StringKey.AirDimensionStatusDescriptionGood,
                                CoreColors.HimalayaPmValueBlue),
                        PurifierPm25Colors.Green =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusAverage,
                                StringKey.AirDimensionStatusDescriptionAverage,
                                CoreColors.HimalayaPmValueGreen),
                        PurifierPm25Colors.Orange =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusPoor,
                                StringKey.AirDimensionStatusDescriptionPoor,
                                CoreColors.HimalayaPmValueOrange),
                        PurifierPm25Colors.Red =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusVeryPoor,
                                StringKey.AirDimensionStatusDescriptionVeryPoor,
                                CoreColors.HimalayaPmValueRed),
                        _ => Tuple.Create(
                            DefaultsStatusString,
                            DefaultsDescriptionString,
                            CoreColors.HimalayaPmValueGray)
                    };
                }
                else if(purifierModel == PurifierModel.US || purifierModel == PurifierModel.ANZ)
                {
                    
                    // Status keys come from the US-specific set while description keys come from
                    // the shared set, so the two strings in one tuple belong to different groups.
                    return purifierPm25Colors switch
                    {
                        PurifierPm25Colors.Green =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusGoodUS,
                                StringKey.AirDimensionStatusDescriptionVeryGood,
                                CoreColors.HimalayaPmValueGreen),
                        PurifierPm25Colors.Yellow =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusModerateUS,
                                StringKey.AirDimensionStatusDescriptionGood,
                                CoreColors.HimalayaPmValueYellow),
                        PurifierPm25Colors.Orange =>
                             Tuple.Create(
                                StringKey.HomeAirDimensionStatusPoorUS,
                                StringKey.AirDimensionStatusDescriptionPoor,
                                CoreColors.HimalayaPmValueOrange),
                        PurifierPm25Colors.Red =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusUnhealthyUS,
                                StringKey.AirDimensionStatusDescriptionVeryPoor,
                                CoreColors.HimalayaPmValueRed),
                        PurifierPm25Colors.Purple =>
                             Tuple.Create(
                                StringKey.AirDimensionStatusVeryUnhealthyUS,
                                StringKey.AirDimensionStatusDescriptionBad,
                                CoreColors.HimalayaPmValuePurple),
                        PurifierPm25Colors.Maroon =>
                             Tuple.Create(
                                StringKey.AirDimensionHazardousUS,
                                StringKey.AirDimensionStatusDescriptionVeryBad,
                                CoreColors.HimalayaPmValueMaroon),
                        _ => Tuple.Create(
                            DefaultsStatusString,
                            DefaultsDescriptionString,
                            CoreColors.HimalayaPmValueGray)
                    };
                }
            }
            // Only a non-TVOC reading for a model outside EU, KRH, US and ANZ gets here.
            return Tuple.Create(
                DefaultsStatusString,
                DefaultsDescriptionString,
                CoreColors.HimalayaPmValueGray);
        }

        /// <summary>
        /// Builds legend rows for a scale: one Scale per band, lowest first, each with a status
        /// key, a range label and a colour string. The Range texts are display strings only and
        /// nothing here parses them, so they do not drive MapValueToColor. A new list is built on
        /// every call, and an unknown type or model gives an empty list.
        /// </summary>
        public static List<Scale> GetScales(PurifierValueType valueType, PurifierModel model)
        {
            if(model == PurifierModel.EU)
            {
                return valueType switch
                {
                    PurifierValueType.PM1 or PurifierValueType.PM2_5 => new List<Scale>()
                    {
                        new Scale()
                        {
                            // These keys and colours match MapValue's EU particle table, VeryGood
                            // with Green through VeryBad with Maroon.
                            Description = StringKey.AirDimensionStatusVeryGood,
                            Range = "0-12",
                            Color = CoreColors.HimalayaPmValueGreen.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusGood,
                            Range = "13-35",
                            Color = CoreColors.HimalayaPmValueYellow.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusPoor,
                            Range = "36-55",
                            Color = CoreColors.HimalayaPmValueOrange.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusVeryPoor,
                            Range = "56-150",
                            Color = CoreColors.HimalayaPmValueRed.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusBad,
                            Range = "151-250",
                            Color = CoreColors.HimalayaPmValuePurple.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusVeryBad,
                            Range = ">250",
                            Color = CoreColors.HimalayaPmValueMaroon.ColorString
                        }
                    },
                    PurifierValueType.PM10 => new List<Scale>()
                    {
                        new Scale()
                        {
                            // Range labels give the PM10 limits of MapValueToColor in inclusive
                            // form: the < 21 arm is shown as 0-20.
                            Description = StringKey.AirDimensionStatusVeryGood,
                            Range = "0-20",
                            Color = CoreColors.HimalayaPmValueGreen.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusGood,
                            Range = "21-55",
                            Color = CoreColors.HimalayaPmValueYellow.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusPoor,
                            Range = "56-90",
                            Color = CoreColors.HimalayaPmValueOrange.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusVeryPoor,
                            Range = "91-240",
                            Color = CoreColors.HimalayaPmValueRed.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusBad,
                            Range = "241-400",
                            Color = CoreColors.HimalayaPmValuePurple.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusVeryBad,
                            Range = ">400",
                            Color = CoreColors.HimalayaPmValueMaroon.ColorString
                        }
                    },
                    PurifierValueType.TVOC => new List<Scale>()
                    {
                        new Scale()
                        {
                            // TVOC rows stop at five, the first written as an upper bound and the
                            // last open-ended.
                            Description = StringKey.AirDimensionStatusVeryGood,
                            Range = "<150",
                            Color = CoreColors.HimalayaPmValueGreen.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusGood,
                            Range = "151-500",
                            Color = CoreColors.HimalayaPmValueYellow.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusPoor,
                            Range = "501-1500",
                            Color = CoreColors.HimalayaPmValueOrange.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusVeryPoor,
                            Range = "1501-5000",
                            Color = CoreColors.HimalayaPmValueRed.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusBad,
                            Range = ">5000",
                            Color = CoreColors.HimalayaPmValuePurple.ColorString
                        }
                    },
                    _ => new List<Scale>(),
                };
            }
            else if(model == PurifierModel.KRH)
            {
                return valueType switch
                {
                    PurifierValueType.PM1 or PurifierValueType.PM2_5 => new List<Scale>()
                    {
                        new Scale()
                        {
                            // KRH rows begin at Blue and use Good and Average, as MapValue does
                            // for KRH particles.
                            Description = StringKey.AirDimensionStatusGood,
                            Range = "0-15",
                            Color = CoreColors.HimalayaPmValueBlue.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusAverage,
                            Range = "16-35",
                            Color = CoreColors.HimalayaPmValueGreen.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusPoor,
                            Range = "36-75",
                            Color = CoreColors.HimalayaPmValueOrange.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusVeryPoor,
                            Range = ">75",
                            Color = CoreColors.HimalayaPmValueRed.ColorString
                        }
                    },
                    PurifierValueType.PM10 => new List<Scale>()
                    {
                        new Scale()
                        {
                            // The KRH PM10 limits 26, 56 and 121 from MapValueToColor appear
                            // inclusively as 0-25, 26-55 and 56-120.
                            Description = StringKey.AirDimensionStatusGood,
                            Range = "0-25",
                            Color = CoreColors.HimalayaPmValueBlue.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusAverage,
                            Range = "26-55",
                            Color = CoreColors.HimalayaPmValueGreen.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusPoor,
                            Range = "56-120",
                            Color = CoreColors.HimalayaPmValueOrange.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusVeryPoor,
                            Range = ">120",
                            Color = CoreColors.HimalayaPmValueRed.ColorString
                        }
                    },
                    PurifierValueType.TVOC => new List<Scale>()
                    {
                        new Scale()
                        {
                            // KRH TVOC gets five legend rows while MapValueToColor gives it four
                            // bands; the fifth row corresponds to the over-5000 Purple case that
                            // MapValue adds, and like that case it uses the red colour.
                            Description = StringKey.AirDimensionStatusGood,
                            Range = "<150",
                            Color = CoreColors.HimalayaPmValueBlue.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusAverage,
                            Range = "151-500",
                            Color = CoreColors.HimalayaPmValueGreen.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusPoor,
                            Range = "501-1500",
                            Color = CoreColors.HimalayaPmValueOrange.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusVeryPoor,
                            Range = "1501-5000",
                            Color = CoreColors.HimalayaPmValueRed.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusBad,
                            Range = ">5000",
                            Color = CoreColors.HimalayaPmValueRed.ColorString
                        }
                    },
                    _ => new List<Scale>(),
                };
            }
            else if(model == PurifierModel.US || model == PurifierModel.ANZ)
            {
                return valueType switch
                {
                    PurifierValueType.PM1 or PurifierValueType.PM2_5 => new List<Scale>()
                    {
                        new Scale()
                        {
                            // US and ANZ rows use the US status keys; the colours follow the same
                            // sequence as the EU particle rows.
                            Description = StringKey.AirDimensionStatusGoodUS,
                            Range = "0-12",
                            Color = CoreColors.HimalayaPmValueGreen.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusModerateUS,
                            Range = "13-35",
                            Color = CoreColors.HimalayaPmValueYellow.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusPoorUS,
                            Range = "36-55",
                            Color = CoreColors.HimalayaPmValueOrange.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusUnhealthyUS,
                            Range = "56-150",
                            Color = CoreColors.HimalayaPmValueRed.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusVeryUnhealthyUS,
                            Range = "151-250",
                            Color = CoreColors.HimalayaPmValuePurple.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionHazardousUS,
                            Range = ">250",
                            Color = CoreColors.HimalayaPmValueMaroon.ColorString
                        }
                    },
                    PurifierValueType.PM10 => new List<Scale>()
                    {
                        new Scale()
                        {
                            // US PM10 rows mirror the limits 55, 155, 255, 355 and 425 in
                            // MapValueToColor.
                            Description = StringKey.AirDimensionStatusGoodUS,
                            Range = "0-54",
                            Color = CoreColors.HimalayaPmValueGreen.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusModerateUS,
                            Range = "55-154",
                            Color = CoreColors.HimalayaPmValueYellow.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusPoorUS,
                            Range = "155-254",
                            Color = CoreColors.HimalayaPmValueOrange.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusUnhealthyUS,
                            Range = "255-354",
                            Color = CoreColors.HimalayaPmValueRed.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusVeryUnhealthyUS,
                            Range = "355-424",
                            Color = CoreColors.HimalayaPmValuePurple.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionHazardousUS,
                            Range = ">424",
                            Color = CoreColors.HimalayaPmValueMaroon.ColorString
                        }
                    },
                    PurifierValueType.TVOC => new List<Scale>()
                    {
                        new Scale()
                        {
                            // US and ANZ TVOC rows use the generic VeryGood-to-Bad keys, not the
                            // US set, as MapValue's TVOC table does.
                            Description = StringKey.AirDimensionStatusVeryGood,
                            Range = "<150",
                            Color = CoreColors.HimalayaPmValueGreen.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusGood,
                            Range = "151-500",
                            Color = CoreColors.HimalayaPmValueYellow.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusPoor,
                            Range = "501-1500",
                            Color = CoreColors.HimalayaPmValueOrange.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusVeryPoor,
                            Range = "1501-5000",
                            Color = CoreColors.HimalayaPmValueRed.ColorString
                        },
                        new Scale()
                        {
                            Description = StringKey.AirDimensionStatusBad,
                            Range = ">5000",
                            Color = CoreColors.HimalayaPmValuePurple.ColorString
                        }
                    },
                    _ => new List<Scale>(),
                };
            }
            // Unknown model: empty legend.
            return new List<Scale>();
        }

        /// <summary>
        /// Returns the upper limit of the band a reading falls in, for use as a gauge maximum. The
        /// float is rounded half away from zero before banding: 12.5 becomes 13 and gets 35, while
        /// 12.4 becomes 12 and gets 12. In the open top band the rounded reading itself is
        /// returned, so the gauge grows with it.
        /// </summary>
        public static int GetMaxScaleValue(float value, PurifierValueType valueType, PurifierModel model)
        {
            var valueRounded = Math.Round(value, MidpointRounding.AwayFromZero);
            // The value is already whole after rounding, so the cast drops no fraction.
            var aqi = (int) valueRounded;

            // The model blocks handle particles only; TVOC falls through them to the shared check
            // below.
            if (model == PurifierModel.EU)
            {
                if(valueType == PurifierValueType.PM2_5 || valueType == PurifierValueType.PM1)
                {
                    // Example: 100 fails < 13, < 36 and < 56 and stops at < 151, so 150 is
                    // returned; 300 is above 250 and comes back as 300.
                    return aqi switch
                    {
                        < 13 => 12,
                        < 36 => 35,
                        < 56 => 55,
                        < 151 => 150,
                        < 251 => 250,
                        >= 251 => aqi,
                    };
                }
                else if (valueType == PurifierValueType.PM10)
                {
                    // EU PM10: 21 gives 55, 401 gives 401.
                    return aqi switch
                    {
                        < 21 => 20,
                        < 56 => 55,
                        < 91 => 90,
                        < 241 => 240,
                        < 401 => 400,
                        >= 401 => aqi,
                    };
                }
            }
            else if (model == PurifierModel.KRH)
            {
                if(valueType == PurifierValueType.PM2_5 || valueType == PurifierValueType.PM1)
                {
                    // KRH PM2.5: 15 gives 15, 16 gives 35, 80 gives 80.
                    return aqi switch
                    {
                        < 16 => 15,
                        < 36 => 35,
                        < 76 => 75,
                        >= 76 => aqi,
                    };
                }
                else if(valueType == PurifierValueType.PM10)
                {
                    // KRH PM10: 120 gives 120, 121 gives 121.
                    return aqi switch
                    {
                        < 26 => 25,
                        < 56 => 55,
                        < 121 => 120,
                        >= 121 => aqi,
                    };
                }
            }
            else if (model == PurifierModel.US || model == PurifierModel.ANZ)
            {
                if(valueType == PurifierValueType.PM2_5 || valueType == PurifierValueType.PM1)
                {
                    // Same limits as EU PM2.5.
                    return aqi switch
                    {
                        < 13 => 12,
                        < 36 => 35,
                        < 56 => 55,
                        < 151 => 150,
                        < 251 => 250,
                        >= 251 => aqi,
                    };
                }
                else if(valueType == PurifierValueType.PM10)
                {
                    // US PM10: 54 gives 54, 55 gives 154, 425 gives 425.
                    return aqi switch
                    {
                        < 55 => 54,
                        < 155 => 154,
                        < 255 => 254,
                        < 355 => 354,
                        < 425 => 424,
                        >= 425 => aqi,
                    };
                }
            }
            // TVOC uses one table for every model, including ones not matched above. Its limits
            // are inclusive: 150 gives 150, 151 gives 500, and 5001 is returned as is.
            if(valueType == PurifierValueType.TVOC)
            {
                return aqi switch
                {
                    < 151 => 150,
                    < 501 => 500,
                    < 1501 => 1500,
                    < 5001 => 5000,
                    _ => aqi,
                };
            }
            // Temp, Humidity, ECO2 and any unhandled model and type pair return the rounded
            // reading unchanged.
            return aqi;
        }

        /// <summary>
        /// Produces six descending tick values for a chart, from a top value down to 0. Temp and
        /// Humidity use fixed tops and ignore model and maxValue. Other types start from a default
        /// top per model and type; when maxValue exceeds it, the top is raised with
        /// RoundToClosestMultiple so the largest reading fits.
        /// </summary>
        public static List<int> GetNerdViewScales(PurifierValueType valueType, PurifierModel model, int maxValue)
        {
            switch(valueType)
            {
                case PurifierValueType.Temp:
                    return DivideNumber(TemperatureMaxScale);
                case PurifierValueType.Humidity:
                    return DivideNumber(HumidityMaxScale);
            }

            // Stays 0 for a type or model that no branch covers, which makes DivideNumber return
            // six zeros.
            var maxOfScale = 0;
            if (model == PurifierModel.EU)
            {
                if (valueType == PurifierValueType.PM2_5 || valueType == PurifierValueType.PM1)
                {
                    maxOfScale = 250;
                    if(maxValue > maxOfScale)
                    {
                        // Example: maxValue 260 gives 260 % 50 = 10, then 260 + 40 = 300, so the
                        // ticks are 300, 240, 180, 120, 60, 0.
                        maxOfScale = RoundToClosestMultiple(maxValue, 50);
                    }
                }
                else if(valueType == PurifierValueType.PM10)
                {
                    maxOfScale = 400;
                    if (maxValue > maxOfScale)
                    {
                        // Example: 450 gives 450 % 80 = 50, then 480; 480 / 5 = 96, so the ticks
                        // are 480, 384, 288, 192, 96, 0.
                        maxOfScale = RoundToClosestMultiple(maxValue, 80);
                    }
                }
                else if(valueType == PurifierValueType.TVOC || valueType == PurifierValueType.ECO2)
                {
                    // ECO2 shares the TVOC top here, although MapValueToColor, GetScales and
                    // GetMaxScaleValue give it no bands.
                    maxOfScale = 5000;
                    if (maxValue > maxOfScale)
                    {
                        // Example: 5200 gives 5200 % 1000 = 200, then 6000, with ticks stepping by
                        // 1200.
                        maxOfScale = RoundToClosestMultiple(maxValue, 1000);
                    }
                }
            }
            else if(model == PurifierModel.KRH)
            {
                if (valueType == PurifierValueType.PM2_5 || valueType == PurifierValueType.PM1)
                {
                    maxOfScale = 75;
                    if (maxValue > maxOfScale)
                    {
                        // Example: maxValue 80 gives 80 % 15 = 5, then 90; 90 / 5 = 18, so the
                        // ticks are 90, 72, 54, 36, 18, 0.
                        maxOfScale = RoundToClosestMultiple(maxValue, 15);
                    }
                }
                else if (valueType == PurifierValueType.PM10)
                {
                    maxOfScale = 120;
                    if (maxValue > maxOfScale)
                    {
                        // Example: 130 gives 130 % 20 = 10, then 140, with ticks stepping by 28.
                        maxOfScale = RoundToClosestMultiple(maxValue, 20);
                    }
                }
                else if (valueType == PurifierValueType.TVOC || valueType == PurifierValueType.ECO2)
                {
                    maxOfScale = 1500;
                    if (maxValue > maxOfScale)
                    {
                        // Example: 1600 gives 1600 % 500 = 100, then 2000, with ticks stepping by
                        // 400.
                        maxOfScale = RoundToClosestMultiple(maxValue, 500);
                    }
                }
            }
            else if(model == PurifierModel.US || model == PurifierModel.ANZ)
            {
                if (valueType == PurifierValueType.PM2_5 || valueType == PurifierValueType.PM1)
                {
                    maxOfScale = 250;
                    if (maxValue > maxOfScale)
                    {
                        maxOfScale = RoundToClosestMultiple(maxValue, 50);
                    }
                }
                else if (valueType == PurifierValueType.PM10)
                {
                    // 425 / 5 = 85 gives ticks 425, 340, 255, 170, 85, 0; a larger reading is
                    // raised to a multiple of 80 instead, so 430 becomes 480.
                    maxOfScale = 425;
                    if (maxValue > maxOfScale)
                    {
                        maxOfScale = RoundToClosestMultiple(maxValue, 80);
                    }
                }
                else if (valueType == PurifierValueType.TVOC || valueType == PurifierValueType.ECO2)
                {
                    maxOfScale = 5000;
                    if (maxValue > maxOfScale)
                    {
                        maxOfScale = RoundToClosestMultiple(maxValue, 1000);
                    }
                }
            }
            return DivideNumber(maxOfScale);
        }

        /// <summary>
        /// Splits number into five equal steps with integer division and returns six values from
        /// number down to 0. The first entry is number itself and the last is always 0, so a number
        /// not divisible by 5 leaves a smaller last step: 123 gives divider 24 and the values 123,
        /// 99, 75, 51, 27, 0. Below 5 the divider is 0 and the first five entries all equal number.
        /// </summary>
        public static List<int> DivideNumber(int number)
        {
            var result = new List<int>();
            var divider = number / 5;
            result.Add(number);
            for(int i = 1; i < 5; i++)
            {
                result.Add(number - (divider * i));
            }
            result.Add(0);
            return result;
        }

        /// <summary>
        /// Raises value to the next multiple strictly above it: 260 with 50 gives 300. An exact
        /// multiple still moves up a full step, so 300 with 50 gives 350. Callers pass it only
        /// values above a positive default, so the remainder is never negative here.
        /// </summary>
        private static int RoundToClosestMultiple(int value, int multiple)
        {
            return value + (multiple - value % multiple);    
        }
    }
}

/*
 * Turns a Tekla part's catalog profile into the matching StruWalker profile object, filling its
 * dimensions from the catalog parameters. Each built profile is kept in a cache keyed by the
 * part's profile string. GetPartProfile checks the cache first, then converts the name to current
 * units, reads the catalog entry and picks a profile class by catalog type. The GetValue extension
 * finds a parameter by its symbol and yields 0 when the symbol is absent, so a missing dimension
 * ends up as zero instead of throwing.
 */
using System;
using System.Collections.Generic;
using AC.Applications.StruWalker.Controls.Profiles;
using Tekla.Structures.Catalogs;
using Tekla.Structures.Dialog;
using Tekla.Structures.Model;

namespace BIMReview
{
    internal class ProfileData
    {
        /// <summary>
        /// Keyed by the raw ProfileString stored on the part, not by the unit-converted name. Two
        /// strings that convert to the same name therefore get separate entries.
        /// </summary>
        internal Dictionary<string, AC.Applications.StruWalker.Controls.Profiles.Profile> Cache;

        internal ProfileData()
        {
            this.Cache = new Dictionary<string, AC.Applications.StruWalker.Controls.Profiles.Profile>();
        }

        internal AC.Applications.StruWalker.Controls.Profiles.Profile GetPartProfile(Part part)
        {
            AC.Applications.StruWalker.Controls.Profiles.Profile profile = null;
            if (this.Cache.TryGetValue(part.Profile.ProfileString, out profile))
            {
                return profile;
            }

            string profileName = null;
            // The converted name is used only as the profile's name; the catalog lookup below
            // still uses the raw string.
            ProfileConversion.ConvertToCurrentUnits(part.Profile.ProfileString, ref profileName);

            var profileItem = new LibraryProfileItem();
            profileItem.Select(part.Profile.ProfileString);

            switch (profileItem.ProfileItemType)
            {
                // Each branch builds a new object, caches it under the raw profile string and
                // returns it. Any later part with the same string gets that same instance back.
                case ProfileItem.ProfileItemTypeEnum.PROFILE_I:
                {
                    var ip = new IProfile(profileName);
                    ip.Width = profileItem.GetValue("b");
                    ip.Depth = profileItem.GetValue("h");
                    ip.WebThickness = profileItem.GetValue("s");
                    ip.FlangeThickness = profileItem.GetValue("t");
                    ip.FilletRadius = profileItem.GetValue("r1");
                    ip.FlangeEdgeRadius = profileItem.GetValue("r2");
                    ip.FlangeSlope = profileItem.GetValue("fs");
                    this.Cache.Add(part.Profile.ProfileString, ip);
                    return ip;
                }

                case ProfileItem.ProfileItemTypeEnum.PROFILE_U:
                // The U and C catalog types share this branch, and both become a UProfile.
                case ProfileItem.ProfileItemTypeEnum.PROFILE_C:
                {
                    var up = new AC.Applications.StruWalker.Controls.Profiles.UProfile(profileName);
                    up.FlangeWidth = profileItem.GetValue("b");
                    up.Depth = profileItem.GetValue("h");
                    up.WebThickness = profileItem.GetValue("s");
                    up.FlangeThickness = profileItem.GetValue("t");
                    up.FilletRadius = profileItem.GetValue("r1");
                    up.EdgeRadius = profileItem.GetValue("r2");
                    up.FlangeSlope = profileItem.GetValue("fs");
                    this.Cache.Add(part.Profile.ProfileString, up);
                    return up;
                }

                case ProfileItem.ProfileItemTypeEnum.PROFILE_T:
                {
                    var tp = new AC.Applications.StruWalker.Controls.Profiles.TProfile(profileName);
                    tp.Depth = profileItem.GetValue("h");
                    tp.FlangeWidth = profileItem.GetValue("b");
                    tp.WebThickness = profileItem.GetValue("s");
                    tp.FlangeThickness = profileItem.GetValue("t");
                    tp.FilletRadius = profileItem.GetValue("r1");
                    tp.FlangeEdgeRadius = profileItem.GetValue("r2");
                    tp.FlangeSlope = profileItem.GetValue("fs");
                    this.Cache.Add(part.Profile.ProfileString, tp);
                    return tp;
                }

                case ProfileItem.ProfileItemTypeEnum.PROFILE_L:
                {
                    var lp = new AC.Applications.StruWalker.Controls.Profiles.LProfile(profileName);
                    lp.Depth = profileItem.GetValue("h");
                    lp.Width = profileItem.GetValue("b");
                    // Angles read their thickness from the t1 symbol, not from t as the other
                    // shapes do.
                    lp.Thickness = profileItem.GetValue("t1");
                    lp.FilletRadius = profileItem.GetValue("r1");
                    lp.EdgeRadius = profileItem.GetValue("r2");

                    this.Cache.Add(part.Profile.ProfileString, lp);
                    return lp;
                }

                case ProfileItem.ProfileItemTypeEnum.PROFILE_P:
                {
                    var rhs = new AC.Applications.StruWalker.Controls.Profiles.RHSProfile(profileName);
                    rhs.Height = profileItem.GetValue("h");
                    rhs.Width = profileItem.GetValue("b");
                    // A catalog entry with no b value is treated as a square tube: h 100 with no b
                    // gives a width of 100.
                    if (rhs.Width == 0)
                    {
                        rhs.Width = rhs.Height;
                    }

                    rhs.Thickness = profileItem.GetValue("t");
                    rhs.OuterFilletRadius = profileItem.GetValue("r");
                    // The inner radius is the outer radius minus the wall thickness, floored at
                    // zero. For example, r 12 and t 5 give 7, while r 4 and t 5 give 0.
                    rhs.InnerFilletRadius = Math.Max(rhs.OuterFilletRadius - rhs.Thickness, 0);
                    this.Cache.Add(part.Profile.ProfileString, rhs);
                    return rhs;
                }

                case ProfileItem.ProfileItemTypeEnum.PROFILE_PD:
                {
                    var chs = new AC.Applications.StruWalker.Controls.Profiles.CHSProfile(profileName);
                    // The catalog gives the diameter, so d 168.3 yields an outer radius of 84.15.
                    chs.OuterRadius = 0.5 * profileItem.GetValue("d");
                    chs.Thickness = profileItem.GetValue("t");
                    this.Cache.Add(part.Profile.ProfileString, chs);
                    return chs;
                }

                default:
                {
                    // Other catalog types yield null and are not cached, so every such part
                    // repeats the catalog lookup. Callers must handle the null.
                    return null;
                }
            }
        }
    }

    internal static class LibraryProfileItemEx
    {
        internal static double GetValue(this LibraryProfileItem profileItem, string parameterName)
        {
            // Returns the first parameter whose symbol matches exactly, including case.
            foreach (ProfileItemParameter profileItemParameter in profileItem.aProfileItemParameters)
            {
                if (profileItemParameter.Symbol == parameterName)
                {
                    return profileItemParameter.Value;
                }
            }

            return 0;
        }
    }
}

// Stand-in for the CAD host's Tekla.Structures API: the profile catalogue.
using System.Collections;
using Tekla.Structures.Internal;

namespace Tekla.Structures.Catalogs
{
    public class ProfileItem
    {
        public enum ProfileItemTypeEnum
        {
            PROFILE_UNKNOWN = 0,
            PROFILE_I,
            PROFILE_L,
            PROFILE_U,
            PROFILE_C,
            PROFILE_T,
            PROFILE_P,
            PROFILE_PD,
            PROFILE_B
        }

        public ProfileItem()
        {
            aProfileItemParameters = new ArrayList();
        }

        public ProfileItemTypeEnum ProfileItemType { get; protected set; }

        /// <summary>
        /// The profile's parameters (ProfileItemParameter: Symbol such as h, b, s, t and Value in mm).
        /// </summary>
        public ArrayList aProfileItemParameters { get; protected set; }
    }

    public class LibraryProfileItem : ProfileItem
    {
        /// <summary>
        /// Reads the profile from the open model's catalogue (&lt;Profile Name Type .../&gt;), or
        /// a plate name PL&lt;t&gt; / PLT&lt;t&gt;*&lt;b&gt; as type B; false when unknown.
        /// </summary>
        public bool Select(string profileName)
        {
            ModelFile file = ModelFile.OpenCurrent();
            ProfileInfo profile = ProfileInfo.Find(file == null ? null : file.Document, profileName);
            aProfileItemParameters = new ArrayList();
            ProfileItemType = ProfileItemTypeEnum.PROFILE_UNKNOWN;
            if (profile == null)
            {
                return false;
            }
            ProfileItemType = TypeOf(profile.Type);
            foreach (var parameter in profile.Parameters)
            {
                aProfileItemParameters.Add(new ProfileItemParameter(parameter.Key, parameter.Value));
            }
            return true;
        }

        private static ProfileItemTypeEnum TypeOf(string type)
        {
            switch (type)
            {
                case "I": return ProfileItemTypeEnum.PROFILE_I;
                case "L": return ProfileItemTypeEnum.PROFILE_L;
                case "U": return ProfileItemTypeEnum.PROFILE_U;
                case "C": return ProfileItemTypeEnum.PROFILE_C;
                case "T": return ProfileItemTypeEnum.PROFILE_T;
                case "P": return ProfileItemTypeEnum.PROFILE_P;
                case "PD": return ProfileItemTypeEnum.PROFILE_PD;
                case "B": return ProfileItemTypeEnum.PROFILE_B;
                default: return ProfileItemTypeEnum.PROFILE_UNKNOWN;
            }
        }
    }

    public class ProfileItemParameter
    {
        internal ProfileItemParameter(string symbol, double value)
        {
            Symbol = symbol;
            Value = value;
        }

        public string Symbol { get; private set; }

        public double Value { get; private set; }
    }
}

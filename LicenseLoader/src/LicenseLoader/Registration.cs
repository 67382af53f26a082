/*
 * An immutable pair of build kind and license state. The pair is exposed read-only and turned into
 * a display string by LicenseInfo.
 */
namespace LicenseLoader
{
    public struct Registration
    {
        BuildEnum build_;
        LicenseEnum license_;
        public Registration(BuildEnum build, LicenseEnum license)
        {
            build_ = build;
            license_ = license;
        }
        public enum BuildEnum
        {
            Undefined = 0,
            Debug = 1,
            Educational = 2,
            Full = 3,
            Limited = 4,
            Dongle = 5,
        }
        public enum LicenseEnum
        {
            /// <summary>
            /// Undefined is zero in both enums, so a default-constructed Registration has an
            /// Undefined build and an Undefined license.
            /// </summary>
            Undefined = 0,
            Registered,
            Unregistered
        }

        public BuildEnum Build
        {
            get { return build_; }
        }
        public LicenseEnum License
        {
            get { return license_; }
        }
        
        /// <summary>
        /// Debug, Educational and Limited builds ignore the license. Dongle and Full choose their
        /// text by license, and any pair left unmatched breaks out to the final "Undefined". For
        /// example, Full with Unregistered gives "Demo version", while Full with an Undefined
        /// license gives "Undefined".
        /// </summary>
        public string LicenseInfo
        {
            get
            {
                switch(build_)
                {
                case BuildEnum.Debug:
                    return "DEBUG version!!!";
                case BuildEnum.Dongle:
                    switch (license_)
                    {
                        case LicenseEnum.Registered:
                            return "Dongle version";
                        case LicenseEnum.Unregistered:
                            return "Undefined";
                    }
                    break;
                case BuildEnum.Educational:
                    return "Embedded key version";
                case BuildEnum.Full:
                    switch (license_)
                    {
                        case LicenseEnum.Registered:
                            return "Licensed Full version";
                        case LicenseEnum.Unregistered:
                            return "Demo version";
                    }
                    break;
                case BuildEnum.Limited:
                    return "Limited version";
                }
                return "Undefined";
            }
        }
    }
}

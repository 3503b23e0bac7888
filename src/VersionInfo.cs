/*
 * Parses a dotted four-number version string and builds a combined change log for every build
 * between an available version and the current one. The static ChangeLog downloads each version's
 * text, steps back one build at a time through PreviousVersion, and stops when Equals matches the
 * current version or the build reaches zero. Only the build number is ever decremented, so the
 * other three numbers must already match for the walk to reach the current version.
 */
using System;
using System.Text;
using System.Net;

namespace LT55AutoUpdate
{
    public class VersionInfo
    {
        protected int _major;
        protected int _minor;
        protected int _patch;
        protected int _build;
        protected String _version;

        private const string CHANGES_URL = "http://updates.example/lt55/{0}/changelog.txt";

        public static String ChangeLog(String availableVersion, String currentVersion)
        {
            VersionInfo availVersionInfo = new VersionInfo(availableVersion);
            VersionInfo curVersionInfo = new VersionInfo(currentVersion);

            StringBuilder changes = new StringBuilder();

            while (availVersionInfo != null && !availVersionInfo.Equals(curVersionInfo)) // go until we hit the current version
            {
                String changelog = availVersionInfo.ChangeLog();
                if (!String.IsNullOrEmpty(changelog))
                {
                    // Each block goes in at the front, so the result runs oldest to newest: for
                    // the example above, 4's block comes before 5's. The separator newline is
                    // added only when text is already there.
                    if (changes.Length > 0)
                        changes.Insert(0, Environment.NewLine);
                    changes.Insert(0, changelog);
                    changes.Insert(0, Environment.NewLine);
                    changes.Insert(0, String.Format("-- {0} -- ", availVersionInfo.Version));
                }

                availVersionInfo = availVersionInfo.PreviousVersion();
            }
            
            return changes.ToString();
        }

        public VersionInfo(String version)
        {
            _version = version;
            // Fewer than four parts throws an index error and a non-number throws FormatException.
            // Extra parts are ignored.
            String[] numbers = version.Split('.');
            Major = Int32.Parse(numbers[0]);
            Minor = Int32.Parse(numbers[1]);
            Patch = Int32.Parse(numbers[2]);
            Build = Int32.Parse(numbers[3]);
        }

        public String ChangeLog()
        {
            // Any download failure gives an empty string, which the static ChangeLog skips.
            try
            {
                using (WebClient wc = new WebClient())
                {
                    String url = String.Format(CHANGES_URL, Version);
                    String changes = wc.DownloadString(url);

                    return changes.Trim();
                }
            }
            catch
            {
                return String.Empty;
            }
        }

        #region Properties

        public String Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public int Major
        {
            get { return _major; }
            set { _major = value; }
        }
        public int Minor
        {
            get { return _minor; }
            set { _minor = value; }
        }
        public int Patch
        {
            get { return _patch; }
            set { _patch = value; }
        }
        public int Build
        {
            get { return _build; }
            set { _build = value; }
        }

        #endregion

        public VersionInfo PreviousVersion()
        {
            if (Build > 0)
            {
                String previous = String.Format("{0}.{1}.{2}.{3}", Major, Minor, Patch, Build - 1);
                return new VersionInfo(previous);
            }

            return null;
        }

        public override bool Equals(object obj)
        {
            if (obj is VersionInfo)
            {
                VersionInfo that = (VersionInfo)obj;
                return that.Major == Major && that.Minor == Minor && that.Patch == Patch && that.Build == Build;
            }

            return base.Equals(obj);
        }
    }
}

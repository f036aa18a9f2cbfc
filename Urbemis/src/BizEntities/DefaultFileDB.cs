using System;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// The default file: a project file in the data folder that holds the default values of every
    /// module. New projects start from it, and it is the baseline of the changes-to-defaults reports.
    /// </summary>
    public class DefaultFileDB
    {
        public const string DefaultFileName = "DefaultFile.urb";

        /// <summary>
        /// What a new project takes besides the default file.
        /// </summary>
        public class DefaultFileDBContents
        {
            private string _projectName = string.Empty;

            public string ProjectName
            {
                get { return _projectName; }
                set { _projectName = value; }
            }
        }
    }
}

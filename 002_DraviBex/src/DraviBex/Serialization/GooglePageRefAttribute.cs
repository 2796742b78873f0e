using System;

namespace DraviBex.Serialization
{
    /// <summary>
    /// Describes from where associated variables came from (the Google Sheet "PageName" syntax) 
    /// </summary>
    public class GooglePageRefAttribute : Attribute
    {
        public string PageName;

        /// <summary>
        /// Takes only the page name, so the row or column must be found some other way.
        /// </summary>
        public GooglePageRefAttribute (string pageName)
        {
            PageName = pageName;
        }
    }
}

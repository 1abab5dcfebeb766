using System;
using System.IO;
using System.Reflection;

namespace ZALVITIA.Common
{
    /// <summary>
    /// Product, company, copyright year and version, read from this assembly's attributes, so
    /// every program that references it shows the same heading and shares one data folder.
    /// </summary>
    public static class AssemblyInfoHelper
    {
        private static readonly Assembly _assembly = typeof(AssemblyInfoHelper).Assembly;

        public static string Company
        {
            get { return _assembly.GetCustomAttribute<AssemblyCompanyAttribute>().Company; }
        }

        /// <summary>
        /// The copyright attribute holds the year alone, e.g. "2026".
        /// </summary>
        public static string Copyright
        {
            get { return _assembly.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright; }
        }

        private static string Product
        {
            get { return _assembly.GetCustomAttribute<AssemblyProductAttribute>().Product; }
        }

        public static string VersionedProduct
        {
            get { return string.Format("{0} {1}", Product, _assembly.GetName().Version); }
        }

        /// <summary>
        /// The folder under the machine's common application data named from company and
        /// product; it is created when missing.
        /// </summary>
        public static string CommonDataPath
        {
            get
            {
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Company, Product);
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}

/*
 * Path helpers: one folds any number of components with Path.Combine, and the other returns only
 * the name of a path's parent folder.
 */
namespace Velrono.Extensions
{
    using System.IO;
    
    public static class PathExtensions
    {
        public static string Combine(params string[] paths)
        {
            var path = string.Empty;
            foreach (var component in paths)
            {
                path = Path.Combine(path, component);
            }
            return path;
        }

        public static string GetDirectoryName(this string path)
        {
            // "a/b/c.txt" gives "b", not "a/b".
            return Path.GetFileName(Path.GetDirectoryName(path));
        }
    }
}

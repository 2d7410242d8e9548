/*
 * Returns the last folder name of a workspace path, resolving relative paths against the current
 * directory first.
 */
using System.IO;
using System;

namespace GALDALOR.Sesam.Wind.Utils
{
    public class NameResolver
    {
        public static string GetWorkspaceName(string workspacePath)
        {
            string workspaceFullname = Path.GetFullPath(workspacePath);

            // A trailing separator would otherwise make GetFileName return nothing, so "ws/"
            // yields "ws".
            string workspaceFullnameTrimmed = workspaceFullname.TrimEnd(Path.DirectorySeparatorChar);

            string workspaceName = Path.GetFileName(workspaceFullnameTrimmed);
            return workspaceName;
        }
    }
}

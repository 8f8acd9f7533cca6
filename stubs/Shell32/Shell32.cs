// Stand-in for the Shell32 COM interop assembly ("Microsoft Shell Controls And Automation"), which no registry
// serves. It declares only the members QualaTix.Core calls, as dispatch interfaces with the Windows shell's own
// interface ids, so the objects Shell.Application hands out are cast to them and each call goes on to the
// Windows shell.
using System.Runtime.InteropServices;

namespace Shell32
{
    /// <summary>
    /// Only the members QualaTix.Core calls are declared.
    /// </summary>
    [ComImport, Guid("BBCBDE60-C3FF-11CE-8350-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Folder
    {
        FolderItem ParseName(string bName);
    }

    [ComImport, Guid("FAC32C80-CBE4-11CE-8350-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface FolderItem
    {
        string Path { get; }

        object GetLink { get; }
    }

    [ComImport, Guid("88A05C00-F000-11CE-8350-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ShellLinkObject
    {
        FolderItem Target { get; }

        void SetIconLocation(string bs, int iIcon);

        void Save([Optional] object vWhere);
    }
}

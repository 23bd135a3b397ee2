using System;
using System.IO;
using System.Reflection;

// Loads a part in a domain of its own whose dllmap points at a missing Windows API stand-in, so the
// part's start fails; returns the message of the ModuleLoadException that the start raised.
internal static class FailingStart
{
    public static string Message(Assembly part)
    {
        string name = part.GetName().Name;
        string dir = Path.Combine(Path.GetTempPath(), name + "-start-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        File.Copy(part.Location, Path.Combine(dir, name + ".dll"));
        File.WriteAllText(Path.Combine(dir, name + ".dll.config"), "<configuration><dllmap dll=\"KERNEL32.dll\" target=\"libabsent.so\" /></configuration>");
        AppDomain domain = AppDomain.CreateDomain("failing start", null, new AppDomainSetup { ApplicationBase = dir });
        try
        {
            domain.CreateInstance(name, "Module1", false, BindingFlags.Instance | BindingFlags.Public, null, null, null, null);
        }
        catch (Exception e)
        {
            for (; e != null; e = e.InnerException)
                if (e.GetType().FullName == "b.ModuleLoadException")
                    return e.Message;
        }
        finally
        {
            AppDomain.Unload(domain);
            Directory.Delete(dir, true);
        }
        return null;
    }
}

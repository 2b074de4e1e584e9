/*
 * Prints a folder's media as a tree, with subfolders as bracketed titles and files as a title plus
 * their XML form, then optionally lists the files of one named subfolder. The top-level statements
 * assign the console host and settings service before building the feature. FolderFeature loads
 * one level of subfolders and then the root's files. ConsoleHost runs each task at once on the
 * calling thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using TorleLin.Device;
using TorleLin.Helper.Security;
using TorleLin.HostContract;
using TorleLin.HostContract.Media;
using TorleLin.HostContract.Tasks;

// Usage: FolderLibrary <folder> [name of a subfolder to find]
if (args.Length < 1)
{
    Console.WriteLine("usage: FolderLibrary <folder> [subfolder name]");
    return 1;
}

Host.Instance = new ConsoleHost();
Host.SettingsService = new ConsoleSettings();

FolderFeature feature = new FolderFeature(args[0]);
XmlDocument document = new XmlDocument();
Print(feature.MediaDatas, "");

if (args.Length > 1)
{
    MediaFolder found = feature.FindMediaFolder(null, args[1]);
    Console.WriteLine(found == null ? "no folder " + args[1] : "found [" + found.Title + "]:");
    if (found != null)
    {
        foreach (MediaData data in found.MediaDatas)
            Console.WriteLine("  " + data.Title);
    }
}

return 0;

void Print(IEnumerable<MediaData> datas, string indent)
{
    // Sorting a copy leaves the order of the feature's own collection untouched.
    List<MediaData> sorted = new List<MediaData>(datas);
    sorted.Sort(new VideoFeatureItemComparer());

    foreach (MediaData data in sorted)
    {
        if (data is MediaFolder folder)
        {
            Console.WriteLine(indent + "[" + folder.Title + "]");
            // Each level adds two spaces: a folder "[A]" at the root prints its videos at two
            // spaces and their XML at four.
            Print(folder.MediaDatas, indent + "  ");
        }
        else
        {
            Console.WriteLine(indent + data.Title);
            // One shared document serves as the factory for every video's XML.
            Console.WriteLine(indent + "  " + data.ToXml(document).OuterXml);
        }
    }
}

/// <summary>
/// The feature of a folder on disk: a MediaFolder for each subfolder, a Video for each file.
/// </summary>
class FolderFeature : MediaFeature
{
    private readonly string _root;

    public FolderFeature(string root)
        : base(null, null)
    {
        _root = root;
    }

    public override void OnLoadMediaDatas()
    {
        // Only direct subfolders are read, so files in deeper folders are never listed; subfolders
        // come before the root's own files.
        foreach (string directory in Directory.GetDirectories(_root))
        {
            MediaFolder folder = new MediaFolder { Title = Path.GetFileName(directory), Path = directory };
            foreach (string file in Directory.GetFiles(directory))
            {
                Video video = Video.FromFile(file);
                // Only videos inside a subfolder get a ParentFolder.
                video.ParentFolder = folder;
                folder.MediaDatas.Add(video);
            }
            MediaDatas.Add(folder);
        }

        foreach (string file in Directory.GetFiles(_root))
            MediaDatas.Add(Video.FromFile(file));
    }
}

/// <summary>
/// The application's side of the host contract: tasks run at once.
/// </summary>
class ConsoleHost : IHostContract
{
    public void EnqueueTask(Task task)
    {
        // If Execute throws, the completion is never reported.
        Host.NotifyTaskStarted(task);
        task.Execute();
        Host.OnTaskCompleted(task);
    }

    public void EnqueueUniqueTask(Task task)
    {
        // Tasks never wait in a queue, so there is nothing to deduplicate.
        EnqueueTask(task);
    }

    public XmlEncrypter CreateEncrypter()
    {
        return null;
    }

    public void InsureSerialRegistration(Type bassNetType, Type sharePodLibType)
    {
    }

    public void OnTaskCompleted(Task task)
    {
        Host.NotifyTaskCompleted(task);
    }
}

class ConsoleSettings : ISettingsService
{
    public string CachePath
    {
        get { return Path.GetTempPath(); }
    }
}

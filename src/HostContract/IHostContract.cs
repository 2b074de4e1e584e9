using System;
using TorleLin.Helper.Security;
using TorleLin.HostContract.Tasks;

namespace TorleLin.HostContract
{
    /// <summary>
    /// Implemented by the application; <see cref="Host"/> forwards its task, encryption and
    /// registration calls to it.
    /// </summary>
    public interface IHostContract
    {
        void EnqueueTask(Task task);

        void EnqueueUniqueTask(Task task);

        XmlEncrypter CreateEncrypter();

        void InsureSerialRegistration(Type bassNetType, Type sharePodLibType);

        void OnTaskCompleted(Task task);
    }
}

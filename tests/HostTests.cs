/*
 * Checks that the static Host class passes each call on to the object in Host.Instance and raises
 * its static events with the expected sender and arguments.
 */
using System;
using System.Collections.Generic;
using TorleLin.Helper.Security;
using TorleLin.HostContract;
using TorleLin.HostContract.Tasks;
using Xunit;

namespace TorleLin.Tests
{
    public class HostTests
    {
        [Fact]
        public void ForwardsEveryCallToInstance()
        {
            // The encrypter is only compared by reference below, so any instance works.
            RecordingHost host = new RecordingHost { Encrypter = new XmlEncrypter(new byte[16]) };
            Host.Instance = host;
            Task task = new NoopTask();
            // Matches the format RecordingHost writes: a space, then the hash code.
            string id = " " + task.GetHashCode();

            Host.EnqueueTask(task);
            Host.EnqueueUniqueTask(task);
            Host.OnTaskCompleted(task);
            Host.InsureSerialRegistration(typeof(string), typeof(int));

            Assert.Same(host.Encrypter, Host.CreateEncrypter());
            // The recorded list must follow the calls one to one and in the same order.
            Assert.Equal(new[] { "EnqueueTask" + id, "EnqueueUniqueTask" + id, "OnTaskCompleted" + id, "InsureSerialRegistration String Int32" }, host.Calls);
        }

        [Fact]
        public void RaisesEventsWithTheirSendersAndArguments()
        {
            // OnTaskCompleted is forwarded to Host.Instance, so an instance must be set even
            // though only the events are checked here.
            Host.Instance = new RecordingHost();
            Task task = new NoopTask();
            List<string> raised = new List<string>();
            EventHandler started = (s, e) => raised.Add("started " + (s == task) + " " + (e == null));
            EventHandler completed = (s, e) => raised.Add("completed " + (s == task) + " " + (e == null));
            EventHandler initialized = (s, e) => raised.Add("initialized " + (s == null) + " " + (e == null));
            HostCommandEventHandler command = (s, id, p) => raised.Add("command " + s + " " + id + " " + string.Join(",", p));

            // With no handler attached nothing is raised and nothing throws.
            Host.SendCommand(this, "none");

            Host.TaskStarted += started;
            Host.TaskCompleted += completed;
            Host.ApplicationInitialized += initialized;
            Host.HostCommand += command;
            // The events are static; without the finally block these handlers would stay attached
            // and fire during later tests.
            try
            {
                Host.NotifyTaskStarted(task);
                // Only one completed entry is expected, so OnTaskCompleted alone does not raise
                // TaskCompleted; NotifyTaskCompleted does.
                Host.OnTaskCompleted(task);
                Host.NotifyTaskCompleted(task);
                Host.OnApplicationInitialized();
                Host.SendCommand("me", "play", 1, "two");
            }
            finally
            {
                Host.TaskStarted -= started;
                Host.TaskCompleted -= completed;
                Host.ApplicationInitialized -= initialized;
                Host.HostCommand -= command;
            }

            Assert.Equal(new[] { "started True True", "completed True True", "initialized True True", "command me play 1,two" }, raised);
        }
    }
}

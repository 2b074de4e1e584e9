using System;
using System.Windows;
using System.Runtime.CompilerServices;
using TorleLin.Helper.WPF;
using TorleLin.Helper.Security;
using System.Windows.Threading;
using TorleLin.HostContract.Tasks;

namespace TorleLin.HostContract
{
    /// <summary>
    /// Provides static methods to access the underlaying host.
    /// </summary>
    public static class Host
    {
        // Fields
        private static IHostContract _instance;
        /// <summary>
        /// Static access point. Every member is empty until the application assigns it, and the
        /// methods below forward to Instance.
        /// </summary>
        private static Window _applicationWindow;
        private static Desktop _applicationDesktop;
        private static IMediaService _mediaService;
        private static IVisualService _visualService;
        private static IUIService _uiService;
        private static IBurningService _burningService;
        private static ISettingsService _settingsService;
        private static IAutoUpdateService _autoUpdateService;

        // Stats
        public static int TasksCount = 0;

        // Events
        public static event EventHandler TaskStarted;
        /// <summary>
        /// Task events pass the task as sender and null event args.
        /// </summary>
        public static event EventHandler TaskCompleted;
        public static event HostCommandEventHandler HostCommand;
        /// <summary>
        /// Raised with a null sender and null event args.
        /// </summary>
        public static event EventHandler ApplicationInitialized;

        //**
        //** Properties
        //**

        public static IHostContract Instance
        {
            get
            {
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        public static Window ApplicationWindow
        {
            get { return _applicationWindow; }
            set { _applicationWindow = value; }
        }

        public static Desktop ApplicationDesktop
        {
            get { return _applicationDesktop; }
            set { _applicationDesktop = value; }
        }

        public static IMediaService MediaService
        {
            get { return _mediaService; }
            set { _mediaService = value; }
        }

        /// <summary>
        /// Gets the visual service instance.
        /// </summary>
        /// <value>The visual service instance.</value>
        public static IVisualService VisualService
        {
            get { return _visualService; }
            set { _visualService = value; }
        }

        /// <summary>
        /// Gets the UI service instance.
        /// </summary>
        /// <value>The UI service instance.</value>
        public static IUIService UIService
        {
            get { return _uiService; }
            set { _uiService = value; }
        }

        /// <summary>
        /// Gets the burning service instance.
        /// </summary>
        /// <value>The burning service instance.</value>
        public static IBurningService BurningService
        {
            get { return _burningService; }
            set { _burningService = value; }
        }

        /// <summary>
        /// Gets the settings service instance.
        /// </summary>
        /// <value>The settings service instance.</value>
        public static ISettingsService SettingsService
        {
            get { return _settingsService; }
            set { _settingsService = value; }
        }

        /// <summary>
        /// Gets the auto update service instance.
        /// </summary>
        /// <value>The <see cref="IAutoUpdateService"/> instance.</value>
        public static IAutoUpdateService AutoUpdateService
        {
            get { return _autoUpdateService; }
            set { _autoUpdateService = value; }
        }

        //**
        //** Methods
        //**

        /// <summary>
        /// Enqueues the task.
        /// </summary>
        /// <param name="task">The task to enqueue.</param>
        public static void EnqueueTask(Task task)
        {
            // Throws NullReferenceException if Instance has not been set; the same holds for every
            // forwarding method below.
            _instance.EnqueueTask(task);
        }
        
        /// <summary>
        /// Enqueues the unique task.
        /// </summary>
        /// <param name="task">The task to enqueue.</param>
        public static void EnqueueUniqueTask(Task task)
        {
            // What counts as unique is decided by the Instance implementation; this method only
            // forwards.
            _instance.EnqueueUniqueTask(task);
        }

        /// <summary>
        /// Creates a new instance of an encrypter to load encrypted
        /// resource data.
        /// </summary>
        /// <returns>An instance of <see cref="XmlEncrypter"/>, otherwise <c>null</c>.</returns>
        public static XmlEncrypter CreateEncrypter()
        {
            return _instance.CreateEncrypter();
        }

        /// <summary>
        /// Insures that the registration has been done.
        /// </summary>
        /// <param name="bassNetType">The bass.net type.</param>
        /// <param name="sharePodLibType">The sharepod lib type.</param>
        public static void InsureSerialRegistration(Type bassNetType, Type sharePodLibType)
        {
            _instance.InsureSerialRegistration(bassNetType, sharePodLibType);
        }

        /// <summary>
        /// Called when a task has been completed.
        /// </summary>
        /// <param name="task">The task.</param>
        public static void OnTaskCompleted(Task task)
        {
            // Forwards to Instance only. Raising TaskCompleted is left to NotifyTaskCompleted, and
            // neither method calls the other.
            _instance.OnTaskCompleted(task);
        }

        /// <summary>
        /// Notifies that a specific task has been started.
        /// </summary>
        /// <param name="task">The task.</param>
        public static void NotifyTaskStarted(Task task)
        {
            if (TaskStarted != null)
                TaskStarted(task, null);
        }

        /// <summary>
        /// Notifies that a specific task has been completed.
        /// </summary>
        /// <param name="task">The task.</param>
        public static void NotifyTaskCompleted(Task task)
        {
            if (TaskCompleted != null)
                TaskCompleted(task, null);
        }

        /// <summary>
        /// Sends the command.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="commandId">The command id.</param>
        /// <param name="parameters">The parameters.</param>
        public static void SendCommand(object sender, string commandId, params object[] parameters)
        {
            // Nothing happens when no handler is attached; parameters may be empty.
            if (HostCommand != null)
                HostCommand(sender, commandId, parameters);
        }

        /// <summary>
        /// Called when the applications has been initialized.
        /// </summary>
        public static void OnApplicationInitialized()
        {
            if (ApplicationInitialized != null)
                ApplicationInitialized(null, null);
        }
    }
}

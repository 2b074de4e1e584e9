/*
 * Defines a base WPF user control for application parts, a plain holder for window state and
 * bounds, and a static check of whether the host's current media device supports given media type
 * tags. VisualPart supplies overridable defaults: Normal mode, a normal window filling the system
 * work area, empty display hooks and no priority. The helper first requires the device's tags to
 * contain the requested tags, then accepts a match on the current feature item or on the current
 * feature.
 */
namespace TorleLin.Visual
{
    #region Using Directives

    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    using TorleLin.Helper.Collection;
    using TorleLin.HostContract;
    
    using Shapes = System.Windows.Shapes;

    #endregion
    #region Declarations and Enumerations

    #region Display Information

    public sealed class VisualPartDisplayInformation
    {
        #region Declarations & Properties

        public WindowState WindowState;
        /// <summary>
        /// Bounds start at double.MinValue unless set; the base display request fills all four from
        /// the work area instead.
        /// </summary>
        public double Left = double.MinValue, Top = double.MinValue, Width = double.MinValue, Height = double.MinValue;

        #endregion
    }

    #endregion

    #endregion

    public class VisualPart : UserControl, IApplicationElement
    {
        #region Constructors

        public VisualPart()
            : base()
        {
        }

        #endregion

        #region IApplicationElement Members

        public virtual string Handle
        {
            get { throw new NotImplementedException(); }
        }

        public virtual VisualPartMode Mode
        {
            get { return VisualPartMode.Normal; }
        }

        #endregion

        #region IsActive

        private bool _isActive;

        public virtual bool IsActive
        {
            get { return _isActive; }
            set
            {
                // An unchanged assignment returns early; otherwise the value is only stored, and
                // derived classes may override to react.
                if (_isActive == value)
                {
                    return;
                }
                this._isActive = value;
            }
        }

        #endregion

        #region MediaTypeTags

        /// <summary>
        /// Each instance creates its own collection, and the property exposes it without a setter.
        /// </summary>
        private TagsCollection _mediaTypeTags = new TagsCollection();

        public virtual TagsCollection MediaTypeTags
        {
            get { return _mediaTypeTags; }
        }

        #endregion

        #region Display Handling
        
        /// <summary>
        /// The base part ignores both arguments and asks for a Normal window covering the work
        /// area, e.g. Left 0, Top 0, Width 1920, Height 1040 when a 40-pixel taskbar sits at the
        /// bottom of a 1920×1080 screen.
        /// </summary>
        public virtual VisualPartDisplayInformation OnRequestDisplayInformation(VisualPartDisplayInformation currentDisplayInformation, VisualPartDisplayInformation leavedDisplayInformation)
        {
            return new VisualPartDisplayInformation
            {
                WindowState = WindowState.Normal,
                Left = SystemParameters.WorkArea.Left,
                Top = SystemParameters.WorkArea.Top,
                Width = SystemParameters.WorkArea.Width,
                Height = SystemParameters.WorkArea.Height
            };
        }

        public virtual void OnPreDisplay(Control container)
        {
        }

        public virtual void OnPostDisplay(Control container)
        {
        }

        public virtual void OnPreHide(Control container)
        {
        }

        public virtual VisualPartPriority OnRequestVisualPartPriority()
        {
            return VisualPartPriority.None;
        }

        #endregion
    }

    #region VisualPartHelper

    public static class VisualPartHelper
    {
        /// <summary>
        /// The media part is supported by the device.
        /// </summary>
        /// <param name="tag"></param>
        public static bool IsCurrentMediaDeviceSupported(string tag)
        {
            // Wraps the single tag in a one-element collection so both overloads use the same
            // check.
            TagsCollection tags = new TagsCollection(new string[] { tag });

            return IsCurrentMediaDeviceSupported(tags);
        }

        #region IsCurrentMediaDeviceSupported

        /// <summary>
        /// The media part is supported by the device.
        /// </summary>
        /// <param name="tags"></param>
        public static bool IsCurrentMediaDeviceSupported(TagsCollection tags)
        {
            // If the device's tags do not contain the requested ones, the feature and feature item
            // are never consulted.
            if (!Host.MediaService.CurrentMediaDevice.MediaTypeTags.Contains(tags))
            {
                return false;
            }

            // The feature item is checked before the feature, and a null one is skipped; if the
            // device and feature item both match, true returns without looking at the feature.
            if (Host.MediaService.CurrentMediaDeviceFeatureItem != null && Host.MediaService.CurrentMediaDeviceFeatureItem.MediaTypeTags.Contains(tags))
            {
                return true;
            }

            if (Host.MediaService.CurrentMediaDeviceFeature != null && Host.MediaService.CurrentMediaDeviceFeature.MediaTypeTags.Contains(tags))
            {
                return true;
            }

            // Reached when the device matches but neither the feature item nor the feature is set
            // and matching.
            return false;
        }

        #endregion
    }
    #endregion
}

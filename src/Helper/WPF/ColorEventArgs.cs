using System;
using System.Windows.Media;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// Carries one color for color-change events. The value can be replaced after construction.
    /// </summary>
    public sealed class ColorEventArgs : EventArgs
    {
        #region Private Fields

        /// <summary>
        /// Left at default(Color), with all channels zero, when the parameterless constructor is
        /// used.
        /// </summary>
        private Color _color;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorEventArgs"/> class.
        /// </summary>
        public ColorEventArgs()
            : base()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorEventArgs"/> class.
        /// </summary>
        /// <param name="c">The c.</param>
        public ColorEventArgs(Color c)
            : base()
        {
            this._color = c;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>The color.</value>
        public Color Color
        {
            get { return _color; }
            set { this._color = value; }
        }

        #endregion
    }
}

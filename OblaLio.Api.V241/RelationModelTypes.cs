using System;
using OblaLio.Api.V241.Geometry;

namespace OblaLio.Api.V241
{
    #region Corner Relief

    /// <summary>
    /// Specifies the corner reliefs used in a sheet metal part
    /// </summary>
    [Serializable]
    public class RectangularReliefSetting : CornerReliefSetting
    {
        /// <summary>
        /// Creates a rectangular relief setting
        /// </summary>
        /// <param name="width"> The width of the relief</param>
        /// <param name="height">The height of the relief</param>
        public RectangularReliefSetting(double? width, double? height)
        {
            // A null width is allowed and skips validation; only a supplied value must pass
            // Argument.LengthIsPositive, so null means "leave unspecified" rather than zero.
            if (width.HasValue)
                Argument.LengthIsPositive("width", width.Value);
            if (height.HasValue)
                Argument.LengthIsPositive("height", height.Value);
            // Assignment follows both checks, so a rejected height leaves no half-built object
            // with a width already stored.
            Width = width;
            Height = height;
        }

        /// <summary>
        /// the width of the relief
        /// </summary>
        public double? Width { get; private set; }

        /// <summary>
        /// The height of the relief
        /// </summary>
        public double? Height { get; private set; }

        /// <inheritdoc />
        public override CornerReliefType Type => CornerReliefType.Rectangular;

        internal override void Set(UserSettings settings)
        {
            // The base initialization runs first so the width and height written below are not
            // overwritten by it; reversing the order could discard them.
            InitializeUserSettingsValues(settings);
            // A null Width is written through as null, replacing any earlier default width rather
            // than keeping it.
            settings.SheetMetalSettings.DefaultCornerReliefWidth = Width;
            settings.SheetMetalSettings.DefaultCornerReliefHeight = Height;
        }
    }

    /// <summary>
    /// Specifies the corner reliefs used in a sheet metal part
    /// </summary>
    [Serializable]
    public class OblongReliefSetting : DiametericReliefSetting
    {
        /// <summary>
        /// Creates an oblong relief setting
        /// </summary>
        /// <param name="diameter">the diameter of the relief</param>
        public OblongReliefSetting(double? diameter) : base(diameter)
        {
        }

        /// <inheritdoc />
        public override CornerReliefType Type => CornerReliefType.Oblong;
    }

    /// <summary>
    /// Specifies the diagonal corner reliefs used in a sheet metal part
    /// </summary>
    [Serializable]
    public class DiagonalReliefSetting : CornerReliefSetting
    {
        /// <summary>
        /// Creates a diagonal relief setting
        /// </summary>
        /// <param name="width">The width(length) of the relief</param>
        public DiagonalReliefSetting(double? width)
        {
            // As with the rectangular relief, null is accepted unchecked and only a supplied width
            // must be a positive length.
            if (width.HasValue)
                Argument.LengthIsPositive("width", width.Value);
            Width = width;
        }

        /// <summary>
        /// The width(length) of the relief
        /// </summary>
        public double? Width { get; private set; }

        /// <inheritdoc />
        public override CornerReliefType Type => CornerReliefType.Diagonal;

        /// <summary>
        /// Only the width is written here; the default height keeps whatever
        /// InitializeUserSettingsValues leaves in it.
        /// </summary>
        internal override void Set(UserSettings settings)
        {
            // Must precede the width assignment so the base initialization cannot replace the
            // value set below.
            InitializeUserSettingsValues(settings);
            settings.SheetMetalSettings.DefaultCornerReliefWidth = Width;
        }
    }

    /// <summary>
    /// Specifies the corner reliefs used in a sheet metal part
    /// </summary>
    [Serializable]
    public class LaserEdgeReliefSetting : DiametericReliefSetting
    {
        /// <summary>
        /// Creates a laser edge relief setting
        /// </summary>
        /// <param name="diameter">the diameter of the relief</param>
        public LaserEdgeReliefSetting(double? diameter) : base(diameter)
        {
        }

        /// <inheritdoc />
        public override CornerReliefType Type => CornerReliefType.LaserEdge;
    }

    /// <summary>
    /// Specifies the corner reliefs used in a sheet metal part
    /// </summary>
    [Serializable]
    public class LaserSymmetricReliefSetting : DiametericReliefSetting
    {
        /// <summary>
        /// Creates a laser symmetric relief setting
        /// </summary>
        /// <param name="diameter">the diameter of the relief</param>
        public LaserSymmetricReliefSetting(double? diameter) : base(diameter)
        {
        }

        /// <inheritdoc />
        public override CornerReliefType Type => CornerReliefType.LaserSymmetric;
    }

    /// <summary>
    /// Specifies the corner reliefs used in a sheet metal part
    /// </summary>
    [Serializable]
    public class WatertightReliefSetting : CornerReliefSetting
    {
        /// <summary>
        /// Creates a water tight relief setting
        /// </summary>
        public WatertightReliefSetting()
        {
        }

        /// <inheritdoc />
        public override CornerReliefType Type => CornerReliefType.Watertight;

        /// <summary>
        /// Watertight reliefs carry no sizes, so only the base initialization is applied and no
        /// width or height is written.
        /// </summary>
        internal override void Set(UserSettings settings)
        {
            InitializeUserSettingsValues(settings);
        }
    }

    #endregion
}

/*
 * Writes KML colour styles: KmlColorStyle emits the shared color and colorMode elements, and
 * KmlLineStyle, KmlPolyStyle and KmlIconStyle each wrap that output in a Style element carrying
 * their Id plus their own element and settings. Each subclass opens its elements, calls the base
 * write in the middle, then adds its own fields and closes both elements. The base call ends in
 * KmlBaseClass, which resets changeStatus to current. Each static DefaultStyle property builds a
 * new instance whose id matches that class's DefaultStyleID, so placemarks that fall back to that
 * id point at a style the document writes.
 */
namespace Galtebex.DopKML
{
    /// <summary>
    /// basic style for features has the color and style elements for that object
    /// inheriting classes add to this definition
    /// </summary>
	public class KmlColorStyle : KmlStyle
	{
        /// <summary>
        /// The enum names are written verbatim as the colorMode text, so renaming a member changes
        /// the output.
        /// </summary>
        public enum ColorMode
		{
			normal,
			random
        }
        
		private System.Drawing.Color color;
		private ColorMode mode;

        public KmlColorStyle(string id, System.Drawing.Color c, ColorMode m)
            : base(id)
		{
			color = c;
            mode = m;
        }

        /// <summary>
        /// Opaque black in normal mode; black has alpha 255.
        /// </summary>
        public KmlColorStyle(string id)
            : base(id)
        {
            color = System.Drawing.Color.Black;
            mode = ColorMode.normal;
        }

        public override void WriteKmlString(KmlTextWriter w)
        {
            // KML orders the channels alpha, blue, green, red; for example opaque red (A=255,
            // R=255, G=0, B=0) is written as ff0000ff.
            byte r = color.R;
            byte g = color.G;
            byte b = color.B;
            byte a = color.A;
            w.WriteStartElement("color");
            // "x2" pads each byte to two lowercase hex digits, so an alpha of 5 becomes 05 and the
            // value is always eight characters long.
            w.WriteRaw(a.ToString("x2") + b.ToString("x2") + g.ToString("x2") + r.ToString("x2"));
            w.WriteEndElement();

            w.WriteElementString("colorMode", mode.ToString());
            // Called last so the status becomes current only after this object's fields are
            // written.
            base.WriteKmlString(w);
        }

        /// <summary>
        /// The default style class for the KmlColorStyle
        /// </summary>
        public static KmlStyle DefaultStyle
        {
            get
            {
                // A new object is built on each read, with an empty id; it is not stored anywhere.
                return new KmlColorStyle(string.Empty);
            }
        }

		public System.Drawing.Color Color
		{
			get
			{
				return color;
			}
			set
			{
				// Only a different colour marks the object changed; assigning the current colour
				// leaves its status as it was.
				if(color != value)
				{
					color = value;
					changeStatus = Status.changed;
				}
			}
		}
	}

	/// <summary>
	/// Write out a polyline style
	/// </summary>
	internal class KmlLineStyle : KmlColorStyle
	{
		/// <summary>
		/// Default width is 1.0; it is written with the invariant culture.
		/// </summary>
		private float width;

        public KmlLineStyle(string id)
            : base(id)
        {
            width = 1.0f;
        }
        /// <summary>
        /// Constructs a KmlLineStyle object.
        /// </summary>
        /// <param name="id">unique id to differentiate objects on client end</param>
        /// <param name="c">The color of the line.</param>
        /// <param name="w">The width of the line.</param>
        /// <remarks>
        /// Assumed default is ColorMode.normal.
        /// </remarks>
        public KmlLineStyle(string id, System.Drawing.Color c, float w)
            : base(id, c, ColorMode.normal)
		{
			width = w;
		}

        public KmlLineStyle(string id, System.Drawing.Color c, ColorMode m, float w)
            : base(id, c, m)
        {
            width = w;
        }

        /// <summary>
        /// Produces Style id=Id, then LineStyle holding color, colorMode and width.
        /// </summary>
        public override void WriteKmlString(KmlTextWriter w)
        {
            w.WriteStartElement("Style");
            w.WriteAttributeString("id", Id);

            w.WriteStartElement("LineStyle");
            base.WriteKmlString(w);
            // The invariant culture gives 1.5 as "1.5" even where the current culture uses a
            // comma.
            w.WriteElementString("width", width.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteEndElement();		// LineStyle
            w.WriteEndElement();		// Style

        }

        /// <summary>
        /// The default style class for the KmlLineStyle
        /// </summary>
        public new static KmlStyle DefaultStyle
        {
            get
            {
                // The id "defaultLineStyle" matches DefaultStyleID, which the document generator
                // uses when a requested line style id is unknown.
                return new KmlLineStyle(DefaultStyleID);
            }
        }

        public static string DefaultStyleID
        {
            get
            {
                return "defaultLineStyle";
            }
        }
    }

	/// <summary>
    /// Write out a polygon style
	/// </summary>
	internal class KmlPolyStyle : KmlColorStyle
	{
		/// <summary>
		/// Both default to true and are kept by the two shorter constructors.
		/// </summary>
		bool fill = true;
		bool outline = true;

        public KmlPolyStyle(string id)
            : base(id)
		{
		}

        public KmlPolyStyle(string id, System.Drawing.Color c)
            : base(id, c, ColorMode.normal)
		{
		}

        public KmlPolyStyle(string id, System.Drawing.Color c, ColorMode m, bool fill, bool outline)
            : base(id, c, m)
		{
			this.fill = fill;
			this.outline = outline;
        }


        public override void WriteKmlString(KmlTextWriter w)
        {
            w.WriteStartElement("Style");
            w.WriteAttributeString("id", Id);

            w.WriteStartElement("PolyStyle");
            base.WriteKmlString(w);
            // Written as 1 or 0 rather than true or false.
            w.WriteBoolElement("fill", fill);
            w.WriteBoolElement("outline", outline);
            w.WriteEndElement();		// PolyStyle
            w.WriteEndElement();		// Style
        }

        /// <summary>
        /// The default style class for the KmlPolyStyle
        /// </summary>
        public new static KmlStyle DefaultStyle
        {
            get
            {
                return new KmlPolyStyle(DefaultStyleID);
            }
        }

        public static string DefaultStyleID
        {
            get
            {
                return "defaultPolyStyle";
            }
        }
	}


    /// <summary>
    /// icon style
    /// </summary>
    internal class KmlIconStyle : KmlColorStyle
    {
        /// <summary>
        /// Read-only; the uri can only be set through a constructor.
        /// </summary>
        public string Uri {
            get {
                return uri;
            }
        }
        private string uri;
        /// <summary>
        /// Scale defaults to 1 and heading to 0; both hotspot unit fields default to fraction, the
        /// first enum member.
        /// </summary>
        private float scale = 1;
        private float heading;
        private System.Drawing.PointF hotSpot;
        /// <summary>
        /// The member names are written verbatim as the xunits and yunits attribute values.
        /// </summary>
        public enum HotSpotUnits { fraction, insetPixels }
        private HotSpotUnits hotSpotUnitsX;
        private HotSpotUnits hotSpotUnitsY;

        public KmlIconStyle(string id, string uri)
            : base(id)
        {
            // A fraction hotspot of (0.5, 0.5) anchors the icon at its centre.
            hotSpot = new System.Drawing.PointF(0.5f, 0.5f);
            this.uri = uri;
        }

        public KmlIconStyle(string id, string uri, System.Drawing.Color c)
            : base(id, c, ColorMode.normal)
        {
            hotSpot = new System.Drawing.PointF(0.5f, 0.5f);
            this.uri = uri;
        }

        public KmlIconStyle(string id, string uri, float scale, float heading, System.Drawing.Color c)
            : base(id, c, ColorMode.normal)
        {
            hotSpot = new System.Drawing.PointF(0.5f, 0.5f);
            this.uri = uri;
            this.heading = heading;
            this.scale = scale;
        }

        /// <summary>
        /// Unlike the other constructors, this one uses the caller's hotspot and units instead of
        /// the centred fraction default.
        /// </summary>
        public KmlIconStyle(string id, string uri, float scale, float heading, System.Drawing.PointF hotSpot, 
                            HotSpotUnits unitsX, HotSpotUnits unitsY, System.Drawing.Color c, ColorMode m)
            : base(id, c, m)
        {
            this.uri = uri;
            this.scale = scale;
            this.heading = heading;
            this.hotSpot = hotSpot;
            hotSpotUnitsX = unitsX;
            hotSpotUnitsY = unitsY;
        }

        /// <summary>
        /// Produces Style id=Id, then IconStyle holding color, colorMode, heading, scale, Icon/href
        /// and the hotSpot attributes.
        /// </summary>
        public override void WriteKmlString(KmlTextWriter w)
        {
            w.WriteStartElement("Style");
            w.WriteAttributeString("id", Id);

            w.WriteStartElement("IconStyle");
            base.WriteKmlString(w);
            w.WriteElementString("heading", heading.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("scale", scale.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteStartElement("Icon");
            // The uri is written as given; the default style writes an empty href.
            w.WriteElementString("href", uri);
            w.WriteEndElement();
            w.WriteStartElement("hotSpot");
            // Hotspot values use the invariant culture; unit names are written exactly as the
            // enum names.
            w.WriteAttributeString("x", hotSpot.X.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteAttributeString("y", hotSpot.Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteAttributeString("xunits", hotSpotUnitsX.ToString());
            w.WriteAttributeString("yunits", hotSpotUnitsY.ToString());
            w.WriteEndElement();
            w.WriteEndElement();    // End IconStyle
            w.WriteEndElement();    // End Style
        }

        public new static KmlStyle DefaultStyle
        {
            get
            {
                // Built with an empty uri under the id "defaultIconStyle", which the document
                // generator falls back to for unknown icon style ids.
                return new KmlIconStyle(DefaultStyleID, string.Empty);
            }
        }

        public static string DefaultStyleID
        {
            get
            {
                return "defaultIconStyle";
            }
        }
    }
}

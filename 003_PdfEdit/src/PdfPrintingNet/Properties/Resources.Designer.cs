using PdfPrintingNet;
namespace PdfPrintingNet.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Es werden hier alle verf\u00fcgbaren Ressourcen verwendet.")]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(af.ew(1838297336), typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Es werden hier alle verf\u00fcgbaren Ressourcen verwendet.")]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static global::System.Drawing.Bitmap bookmark_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297134), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap bookmark_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297145), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap bookmark_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297089), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap bookmark_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297194), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap cancel_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297207), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap cancel_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297152), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap cancel_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297514), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap cancel_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297529), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap clockwise_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297476), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap clockwise_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297580), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap clockwise_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297589), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap clockwise_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297567), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static byte[] clpm20
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297385), resourceCulture);
				return (byte[])obj;
			}
		}

		internal static byte[] clpm40
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297402), resourceCulture);
				return (byte[])obj;
			}
		}

		internal static byte[] clpmcd
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297359), resourceCulture);
				return (byte[])obj;
			}
		}

		internal static byte[] clpmce
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297344), resourceCulture);
				return (byte[])obj;
			}
		}

		internal static byte[] clpmcj
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297365), resourceCulture);
				return (byte[])obj;
			}
		}

		internal static global::System.Drawing.Bitmap counterclockwise_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297446), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap counterclockwise_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838297417), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap counterclockwise_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298793), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap counterclockwise_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298762), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap documentinfo_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298863), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap documentinfo_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298866), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap documentinfo_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298838), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap documentinfo_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298687), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap email_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298628), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap email_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298640), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap email_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298749), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap email_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298699), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static byte[] en32c
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298713), resourceCulture);
				return (byte[])obj;
			}
		}

		internal static byte[] en64c
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299053), resourceCulture);
				return (byte[])obj;
			}
		}

		internal static global::System.Drawing.Bitmap multipage_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299041), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap multipage_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299017), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap multipage_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299118), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap multipage_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299128), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap nextfind_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299074), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap nextfind_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298925), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap nextfind_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298933), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap nextfind_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298910), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap nextpage_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298987), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap nextpage_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298994), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap nextpage_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298970), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap nextpage_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298279), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap nextview_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298288), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap nextview_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298267), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap nextview_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298339), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap nextview_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298316), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap open_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298329), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap open_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298148), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap open_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298160), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap open_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298113), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap options_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298222), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap options_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298232), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap options_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298179), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap options_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298543), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap previousfind_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298555), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap previousfind_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298526), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap previousfind_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298594), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap previousfind_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298571), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap previouspage_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298576), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap previouspage_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298423), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap previouspage_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298395), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap previouspage_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298464), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap previousview_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838298441), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap previousview_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299820), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap previousview_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299824), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap previousview_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299801), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap print_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299902), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap print_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299850), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap print_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299863), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap print_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299685), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap save_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299699), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap save_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299678), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap save_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299754), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap save_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299771), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap search_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299720), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap search_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299733), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap search_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838300095), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap search_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838300042), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap select_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838300057), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap select_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838300130), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap select_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838300108), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap select_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838300123), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap singlepage_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299942), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap singlepage_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299919), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap singlepage_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299925), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap singlepage_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838300028), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap zoomin_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299975), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap zoomin_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299984), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap zoomin_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299322), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap zoomin_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299273), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap zoomout_default
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299284), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap zoomout_disabled
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299390), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap zoomout_focus
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299337), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal static global::System.Drawing.Bitmap zoomout_hover
		{
			get
			{
				object obj = ResourceManager.GetObject(af.ew(1838299349), resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		internal Resources()
		{
		}
	}
}

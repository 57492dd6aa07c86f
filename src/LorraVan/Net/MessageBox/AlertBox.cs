/*
 * ASP.NET web control that renders its Text as a browser alert popup by writing an inline script
 * block, and renders nothing at all when Text is empty.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web;

namespace LorraVan.Net.MessageBox
{
	[
	DefaultProperty("Text"),
	ToolboxData("<{0}:AlertBox runat=server></{0}:AlertBox>")
	]
	public class AlertBox : System.Web.UI.WebControls.WebControl
	{
		private string text="";

		[
		Bindable(true),
		Category("Appearance"),
		DefaultValue("")
		]
		public string Text
		{
			get
			{
				return text;
			}

			set
			{
				text = value;
			}
		}

		protected override void Render(HtmlTextWriter output)
		{
			// With the default empty text the control produces no markup.
			if (text != string.Empty)
			{
				output.Write("<script language=javascript>");
				output.Write("var alertIf = 0;");
				// Encoding escapes quotes and backslashes so the text stays inside the
				// single-quoted literal.
				output.Write("if(!alertIf) { alert('"+HttpUtility.JavaScriptStringEncode(text)+"');alertIf = 1;}");
				output.Write("</script>");
			}
		}
	}
}

// Stand-in for Infragistics WebDataInput: the image button, rendered as an HTML button that posts back like an ASP.NET Button.
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.WebDataInput
{
	public delegate void ClickHandler(object sender, ButtonEventArgs e);

	public class ButtonEventArgs : EventArgs
	{
	}

	/// <summary>How the button draws its face: from the image urls, or as a plain browser button.</summary>
	public enum ButtonRoundedCornersType
	{
		Image,
		BrowserDefaults,
		CSS3,
		Custom,
		CustomImages,
		External,
		FileImages,
		Font,
		ImageMethod,
		Standard
	}

	public class ButtonRoundedCorners
	{
		public ButtonRoundedCornersType RenderingType { get; set; }
		public string ImageUrl { get; set; }
		public string DisabledImageUrl { get; set; }
		public string FocusImageUrl { get; set; }
		public string HoverImageUrl { get; set; }
		public string PressedImageUrl { get; set; }
	}

	public class ButtonAppearance
	{
		private readonly Style style = new Style();

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public Style Style
		{
			get { return style; }
		}
	}

	public class ButtonClientSideEvents
	{
		/// <summary>A function name (called as name(button, event)) or a script statement.</summary>
		public string Click { get; set; }
	}

	[ParseChildren(true)]
	[PersistChildren(false)]
	[DefaultEvent("Click")]
	public class WebImageButton : WebControl, IPostBackEventHandler
	{
		private readonly ButtonRoundedCorners roundedCorners = new ButtonRoundedCorners();
		private readonly ButtonAppearance appearance = new ButtonAppearance();
		private readonly ButtonClientSideEvents clientSideEvents = new ButtonClientSideEvents();

		public event ClickHandler Click;

		public WebImageButton() : base(HtmlTextWriterTag.Button)
		{
			UseBrowserDefaults = true;
		}

		public string Text
		{
			get { return (string)ViewState["Text"] ?? String.Empty; }
			set { ViewState["Text"] = value; }
		}

		/// <summary>True draws a plain browser button; false draws the RoundedCorners images.</summary>
		public bool UseBrowserDefaults
		{
			get { return (bool)ViewState["UseBrowserDefaults"]; }
			set { ViewState["UseBrowserDefaults"] = value; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonRoundedCorners RoundedCorners
		{
			get { return roundedCorners; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonAppearance Appearance
		{
			get { return appearance; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonClientSideEvents ClientSideEvents
		{
			get { return clientSideEvents; }
		}

		private bool UsesImages
		{
			get { return !UseBrowserDefaults && roundedCorners.RenderingType != ButtonRoundedCornersType.BrowserDefaults && !String.IsNullOrEmpty(roundedCorners.ImageUrl); }
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "submit");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
			if (!IsEnabled)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
			}
			string click = clientSideEvents.Click;
			if (!String.IsNullOrEmpty(click))
			{
				// A bare function name gets the (button, event) pair; anything else is run as written.
				if (Regex.IsMatch(click, @"^[A-Za-z_$][\w$.]*$"))
				{
					click = click + "(this, event);";
				}
				writer.AddAttribute(HtmlTextWriterAttribute.Onclick, click);
			}
			if (UsesImages)
			{
				string normal = ResolveClientUrl(roundedCorners.ImageUrl);
				AddSwap(writer, "onmouseover", roundedCorners.HoverImageUrl, null);
				AddSwap(writer, "onmouseout", normal, null);
				AddSwap(writer, "onfocus", roundedCorners.FocusImageUrl, null);
				AddSwap(writer, "onblur", normal, null);
				AddSwap(writer, "onmousedown", roundedCorners.PressedImageUrl, null);
				AddSwap(writer, "onmouseup", roundedCorners.HoverImageUrl, normal);
				writer.AddStyleAttribute("border", "0");
				writer.AddStyleAttribute("padding", "0");
				writer.AddStyleAttribute("background", "transparent");
			}
			base.AddAttributesToRender(writer);
			if (!appearance.Style.IsEmpty)
			{
				appearance.Style.AddAttributesToRender(writer, this);
			}
		}

		private void AddSwap(HtmlTextWriter writer, string clientEvent, string url, string fallback)
		{
			if (String.IsNullOrEmpty(url))
			{
				url = fallback;
			}
			if (!String.IsNullOrEmpty(url) && IsEnabled)
			{
				writer.AddAttribute(clientEvent, "var i=this.getElementsByTagName('img')[0];if(i)i.src='" + ResolveClientUrl(url) + "';");
			}
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			if (UsesImages)
			{
				string url = !IsEnabled && !String.IsNullOrEmpty(roundedCorners.DisabledImageUrl) ? roundedCorners.DisabledImageUrl : roundedCorners.ImageUrl;
				writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveClientUrl(url));
				writer.AddAttribute(HtmlTextWriterAttribute.Alt, Text);
				if (!appearance.Style.Width.IsEmpty)
				{
					writer.AddStyleAttribute(HtmlTextWriterStyle.Width, appearance.Style.Width.ToString());
				}
				if (!appearance.Style.Height.IsEmpty)
				{
					writer.AddStyleAttribute(HtmlTextWriterStyle.Height, appearance.Style.Height.ToString());
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Img);
				writer.RenderEndTag();
			}
			else
			{
				writer.WriteEncodedText(Text);
			}
		}

		protected virtual void OnClick(ButtonEventArgs e)
		{
			Click?.Invoke(this, e);
		}

		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
		{
			if (IsEnabled)
			{
				OnClick(new ButtonEventArgs());
			}
		}
	}
}

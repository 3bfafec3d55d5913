/*
 * Holds one UI theme record and converts its stored XML into typed settings objects and back
 * again. LoadByPrimaryKey and LoadByName load the row through the entity base and then call
 * ParseXml, which copies each recognised element of the Theme document into the nested settings
 * objects. GenerateXml walks the same objects in a fixed order to rebuild that document. Theme
 * images sit in a folder under ~/Themes named by the record's Id; GetImage, Archive and
 * SetSideBarProperties read that folder to build URLs, a zip, or an inline body style. Member and
 * storage child rows load lazily and are registered to save after the theme, when they receive its
 * Id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Text;
using System.Xml;
using EntitySpaces.Interfaces;
using System.Net.Http;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UITheme : esUITheme
	{
		/// <summary>
		/// Created on first access by its property. While it is null, ApplyPostSaveKeys has nothing
		/// to stamp.
		/// </summary>
		private UIThemeMemberCollection _UIThemeMemberCollectionByUIThemeId;
		private UIThemeStorage _UIThemeStorage;
		/// <summary>
		/// Cached query shared by Query, GetDynamicQuery, Load and QueryReset.
		/// </summary>
		private UIThemeQuery query;
			
		/// <summary>
		/// Takes the root Name attribute read by ParseXml. GenerateXml writes this.Name instead, so
		/// the two can differ until the XML is regenerated.
		/// </summary>
		public string storedName = "";
		/// <summary>
		/// Each settings object starts with its field defaults. ParseXml overwrites only the values
		/// present in the stored XML, so a missing element keeps its default.
		/// </summary>
		public classLoginPageBody LoginPageBody = new classLoginPageBody();
		public classLoginPageIsland LoginPageIsland = new classLoginPageIsland();
		public classMainMenu MainMenu = new classMainMenu();
		public classSideBar SideBar = new classSideBar();
		public classResults Results = new classResults();
		public classGeneral General = new classGeneral();

		public UITheme()
		{
		}

		public UITheme(DataRow row) : base(row)
		{
		}

		/// <summary>
		/// A new record starts with empty Name and Xml. XmlDocument.LoadXml rejects an empty
		/// string, so ParseXml should only run once Xml holds a document, such as one from
		/// GenerateXml.
		/// </summary>
		public override void AddNew()
		{
			base.AddNew();
			this.Name = "";
			this.Xml = "";
		}

		/// <summary>
		/// Parses only after a successful load, so a miss leaves the settings objects unchanged.
		/// </summary>
		public override bool LoadByPrimaryKey(Guid id)
		{
			var result = base.LoadByPrimaryKey(id);
			if(result)
			{
				ParseXml();
			}
			return result;
		}

		public bool LoadByName(string name)
		{
			// The condition is added to this instance's cached Query, which the next line loads.
			this.Query.Where(Query.Name.Equal(name));
			var result = this.Query.Load();
			if(result)
			{
				ParseXml();
			}
			return result;
		}

		/// <summary>
		/// Reads and parses this record's Xml and saves the settings to their respective properties. 
		/// </summary>
		public void ParseXml()
		{
			// LoadXml throws on malformed text, and the exception reaches the calling load method.
			XmlDocument xdoc = new XmlDocument();
			xdoc.LoadXml(this.Xml);
			XmlElement elem = xdoc.DocumentElement;
			// If the root isn't named Theme, the method returns early and every setting keeps its
			// current value.
			if(elem == null || string.Compare(elem.Name, "Theme") != 0)
			{
				return;
			}
			// The root must carry a Name attribute, because GetNamedItem returns null when it is
			// absent.
			this.storedName = elem.Attributes.GetNamedItem("Name").Value;
			XmlNodeList comps = elem.ChildNodes;
			foreach(XmlNode comp in comps)
			{
				// Component elements with no children hold no settings and are skipped.
				if(comp.ChildNodes.Count == 0)
				{
					continue;
				}
				XmlNodeList sets = comp.ChildNodes;
				foreach(XmlNode set in sets)
				{
					// Component and setting names are matched with nameof against the enum and the
					// settings fields, so they must equal the element names GenerateXml writes.
					// Renaming a field changes which element it accepts. Unknown components and
					// settings fall through without effect.
					switch(comp.Name)
					{
						case nameof(Component.LoginPageBody):
							switch(set.Name)
							{
								case nameof(LoginPageBody.BackgroundColor):
									// GenerateXml always writes Enabled on this element.
									// GetBoolFromString turns any text other than true or false
									// into false.
									LoginPageBody.BackgroundColor.Enabled = this.GetBoolFromString(set.Attributes.GetNamedItem("Enabled").Value);
									LoginPageBody.BackgroundColor.Value = set.InnerText;
									break;
								case nameof(LoginPageBody.BackgroundImage):
									LoginPageBody.BackgroundImage.Enabled = this.GetBoolFromString(set.Attributes.GetNamedItem("Enabled").Value);
									// The tile method is kept as raw attribute text and only
									// interpreted later by ValueCSS.
									LoginPageBody.BackgroundImage.TileMethod.Value = set.Attributes.GetNamedItem("TileMethod").Value;
									break;
							}
							break;
						case nameof(Component.LoginPageIsland):
							switch(set.Name)
							{
								case nameof(LoginPageIsland.BackgroundColor):
									LoginPageIsland.BackgroundColor.Enabled = this.GetBoolFromString(set.Attributes.GetNamedItem("Enabled").Value);
									LoginPageIsland.BackgroundColor.Value = set.InnerText;
									break;
								case nameof(LoginPageIsland.BackgroundImage):
									LoginPageIsland.BackgroundImage.Enabled = this.GetBoolFromString(set.Attributes.GetNamedItem("Enabled").Value);
									LoginPageIsland.BackgroundImage.TileMethod.Value = set.Attributes.GetNamedItem("TileMethod").Value;
									break;
								// A literal is used here because the element is named
								// IslandAlignment while the field is Alignment, so nameof would
								// not match.
								case "IslandAlignment":
									LoginPageIsland.Alignment = set.InnerText;
									break;
								case nameof(LoginPageIsland.Width):
									// TryParse sets the local to 0 even on failure, so it is the
									// continue that preserves the old value. For example, with
									// text "abc" TryParse returns false, the assignment is skipped
									// and Width stays at its default of 300. The continue moves on
									// to the next setting element, not the next component.
									var width = LoginPageIsland.Width;
									if(!int.TryParse(set.InnerText, out width))
									{
										continue;
									}
									LoginPageIsland.Width = width;
									break;
								case nameof(LoginPageIsland.Height):
									var height = LoginPageIsland.Height;
									if(!int.TryParse(set.InnerText, out height))
									{
										continue;
									}
									LoginPageIsland.Height = height;
									break;
								case nameof(LoginPageIsland.TopMargin):
									var topMargin = LoginPageIsland.TopMargin;
									if(!int.TryParse(set.InnerText, out topMargin))
									{
										continue;
									}
									LoginPageIsland.TopMargin = topMargin;
									break;
								case nameof(LoginPageIsland.InputsPositionLeft):
									var leftMargin = LoginPageIsland.InputsPositionLeft;
									if(!int.TryParse(set.InnerText, out leftMargin))
									{
										continue;
									}
									LoginPageIsland.InputsPositionLeft = leftMargin;
									break;
								case nameof(LoginPageIsland.InputsPositionTop):
									var inputMargin = LoginPageIsland.InputsPositionTop;
									if(!int.TryParse(set.InnerText, out inputMargin))
									{
										continue;
									}
									LoginPageIsland.InputsPositionTop = inputMargin;
									break;
							}
							break;
						case nameof(Component.MainMenu):
							switch(set.Name)
							{
								case nameof(MainMenu.BackgroundColor):
									MainMenu.BackgroundColor.Enabled = this.GetBoolFromString(set.Attributes.GetNamedItem("Enabled").Value);
									MainMenu.BackgroundColor.Value = set.InnerText;
									break;
								case nameof(MainMenu.LogoImage):
									// Logo settings carry only an Enabled flag. The logo file
									// itself is found by name in the theme folder.
									MainMenu.LogoImage.Enabled = this.GetBoolFromString(set.Attributes.GetNamedItem("Enabled").Value);
									break;
								case nameof(MainMenu.BackgroundImage):
									MainMenu.BackgroundImage.Enabled = this.GetBoolFromString(set.Attributes.GetNamedItem("Enabled").Value);
									MainMenu.BackgroundImage.TileMethod.Value = set.Attributes.GetNamedItem("TileMethod").Value;
									break;
							}
							break;
						case nameof(Component.SideBar):
							switch(set.Name)
							{
								case nameof(SideBar.BackgroundColor):
									SideBar.BackgroundColor.Enabled = this.GetBoolFromString(set.Attributes.GetNamedItem("Enabled").Value);
									SideBar.BackgroundColor.Value = set.InnerText;
									break;
								case nameof(SideBar.LogoImage):
									SideBar.LogoImage.Enabled = this.GetBoolFromString(set.Attributes.GetNamedItem("Enabled").Value);
									break;
								case nameof(SideBar.BackgroundImage):
									SideBar.BackgroundImage.Enabled = this.GetBoolFromString(set.Attributes.GetNamedItem("Enabled").Value);
									SideBar.BackgroundImage.TileMethod.Value = set.Attributes.GetNamedItem("TileMethod").Value;
									break;
							}
							break;
						case nameof(Component.Results):
							switch(set.Name)
							{
								case nameof(Results.RowColor):
									// Results and General values are plain strings taken from the
									// element text, with no Enabled flag and no validation.
									Results.RowColor = set.InnerText;
									break;
								case nameof(Results.AlternateRowColor):
									Results.AlternateRowColor = set.InnerText;
									break;
								case nameof(Results.SelectedRowColor):
									Results.SelectedRowColor = set.InnerText;
									break;
							}
							break;
						case nameof(Component.General):
							switch(set.Name)
							{
								case nameof(General.FontColor):
									General.FontColor = set.InnerText;
									break;
								case nameof(General.FontHighlightColor):
									General.FontHighlightColor = set.InnerText;
									break;
								case nameof(General.MenuFontColor):
									General.MenuFontColor = set.InnerText;
									break;
								case nameof(General.MenuBackgroundColor):
									General.MenuBackgroundColor = set.InnerText;
									break;
							}
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Generates the proper XML string based on all of the current settings, and returns the string.
		/// </summary>
		/// <returns></returns>
		public string GenerateXml()
		{
			// Builds a Theme root with a Name attribute, then one element per component in a fixed
			// order: LoginPageBody, LoginPageIsland, MainMenu, SideBar, Results, General. Every
			// element name must match what ParseXml switches on.
			XmlDocument xdoc = new XmlDocument();
			XmlNode root= xdoc.CreateElement("Theme");
			XmlAttribute attr = xdoc.CreateAttribute("Name");
			attr.Value = this.Name;
			root.Attributes.Append(attr);
			// AppendChild returns the node it added, so root still refers to the Theme element
			// that later components are appended to.
			root = xdoc.AppendChild(root);
			XmlNode comp = null;
			XmlNode setting = null;
			XmlAttribute pair = null;
			//Login Page Body
			comp = xdoc.CreateElement(Component.LoginPageBody.ToString());
			//BackgroundColor
			setting = xdoc.CreateElement("BackgroundColor");
			pair = xdoc.CreateAttribute("Enabled");
			// bool.ToString gives True or False, which bool.TryParse in GetBoolFromString reads
			// back regardless of case.
			pair.Value = this.LoginPageBody.BackgroundColor.Enabled.ToString();
			setting.Attributes.Append(pair);
			setting.InnerText = this.LoginPageBody.BackgroundColor.Value;
			comp.AppendChild(setting);
			//BackgroundImage
			setting = xdoc.CreateElement("BackgroundImage");
			pair = xdoc.CreateAttribute("Enabled");
			pair.Value = this.LoginPageBody.BackgroundImage.Enabled.ToString();
			setting.Attributes.Append(pair);
			pair = xdoc.CreateAttribute("TileMethod");
			pair.Value = this.LoginPageBody.BackgroundImage.TileMethod.Value;
			setting.Attributes.Append(pair);
			comp.AppendChild(setting);
			//Apend Login Page Body to XML 
			root.AppendChild(comp);

			//Login Page Island
			comp = xdoc.CreateElement(Component.LoginPageIsland.ToString());
			//BackgroundColor
			setting = xdoc.CreateElement("BackgroundColor");
			pair = xdoc.CreateAttribute("Enabled");
			pair.Value = this.LoginPageIsland.BackgroundColor.Enabled.ToString();
			setting.Attributes.Append(pair);
			setting.InnerText = this.LoginPageIsland.BackgroundColor.Value;
			comp.AppendChild(setting);
			//BackgroundImage
			setting = xdoc.CreateElement("BackgroundImage");
			pair = xdoc.CreateAttribute("Enabled");
			pair.Value = this.LoginPageIsland.BackgroundImage.Enabled.ToString();
			setting.Attributes.Append(pair);
			pair = xdoc.CreateAttribute("TileMethod");
			pair.Value = this.LoginPageIsland.BackgroundImage.TileMethod.Value;
			setting.Attributes.Append(pair);
			comp.AppendChild(setting);
			//Island alignment
			setting = xdoc.CreateElement("IslandAlignment");
			setting.InnerText = this.LoginPageIsland.Alignment;
			comp.AppendChild(setting);
			//Island width
			setting = xdoc.CreateElement("Width");
			// Format "0" writes plain digits such as 300 or -20, which int.TryParse in ParseXml
			// reads back.
			setting.InnerText = this.LoginPageIsland.Width.ToString("0");
			comp.AppendChild(setting);
			//Island Height
			setting = xdoc.CreateElement("Height");
			setting.InnerText = this.LoginPageIsland.Height.ToString("0");
			comp.AppendChild(setting);
			//Island Top Margin
			setting = xdoc.CreateElement("TopMargin");
			setting.InnerText = this.LoginPageIsland.TopMargin.ToString("0");
			comp.AppendChild(setting);
			//Inputs Position Left
			setting = xdoc.CreateElement("InputsPositionLeft");
			setting.InnerText = this.LoginPageIsland.InputsPositionLeft.ToString("0");
			comp.AppendChild(setting);
			//Inputs Position Top
			setting = xdoc.CreateElement("InputsPositionTop");
			setting.InnerText = this.LoginPageIsland.InputsPositionTop.ToString("0");
			comp.AppendChild(setting);
			//Append Login Page Island to XML 
			root.AppendChild(comp);

			//Main Menu
			comp = xdoc.CreateElement(Component.MainMenu.ToString());
			//BackgroundColor
			setting = xdoc.CreateElement("BackgroundColor");
			pair = xdoc.CreateAttribute("Enabled");
			pair.Value = this.MainMenu.BackgroundColor.Enabled.ToString();
			setting.Attributes.Append(pair);
			setting.InnerText = this.MainMenu.BackgroundColor.Value;
			comp.AppendChild(setting);
			//LogoImage
			setting = xdoc.CreateElement("LogoImage");
			// LogoImage is written with only the Enabled attribute and no text, matching what
			// ParseXml reads.
			pair = xdoc.CreateAttribute("Enabled");
			pair.Value = this.MainMenu.LogoImage.Enabled.ToString();
			setting.Attributes.Append(pair);
			comp.AppendChild(setting);
			//BackgroundImage
			setting = xdoc.CreateElement("BackgroundImage");
			pair = xdoc.CreateAttribute("Enabled");
			pair.Value = this.MainMenu.BackgroundImage.Enabled.ToString();
			setting.Attributes.Append(pair);
			pair = xdoc.CreateAttribute("TileMethod");
			pair.Value = this.MainMenu.BackgroundImage.TileMethod.Value;
			setting.Attributes.Append(pair);
			comp.AppendChild(setting);
			//Apend Main Menu to XML 
			root.AppendChild(comp);

			//Side Bar
			comp = xdoc.CreateElement(Component.SideBar.ToString());
			//BackgroundColor
			setting = xdoc.CreateElement("BackgroundColor");
			pair = xdoc.CreateAttribute("Enabled");
			pair.Value = this.SideBar.BackgroundColor.Enabled.ToString();
			setting.Attributes.Append(pair);
			setting.InnerText = this.SideBar.BackgroundColor.Value;
			comp.AppendChild(setting);
			//LogoImage
			setting = xdoc.CreateElement("LogoImage");
			pair = xdoc.CreateAttribute("Enabled");
			pair.Value = this.SideBar.LogoImage.Enabled.ToString();
			setting.Attributes.Append(pair);
			comp.AppendChild(setting);
			//BackgroundImage
			setting = xdoc.CreateElement("BackgroundImage");
			pair = xdoc.CreateAttribute("Enabled");
			pair.Value = this.SideBar.BackgroundImage.Enabled.ToString();
			setting.Attributes.Append(pair);
			pair = xdoc.CreateAttribute("TileMethod");
			pair.Value = this.SideBar.BackgroundImage.TileMethod.Value;
			setting.Attributes.Append(pair);
			comp.AppendChild(setting);
			//Apend Side Bar to XML 
			root.AppendChild(comp);

			//Results
			comp = xdoc.CreateElement(Component.Results.ToString());
			//Row Color
			setting = xdoc.CreateElement("RowColor");
			setting.InnerText = this.Results.RowColor;
			comp.AppendChild(setting);
			//Alternate Row Color
			setting = xdoc.CreateElement("AlternateRowColor");
			setting.InnerText = this.Results.AlternateRowColor;
			comp.AppendChild(setting);
			//Selected Row Color
			setting = xdoc.CreateElement("SelectedRowColor");
			setting.InnerText = this.Results.SelectedRowColor;
			comp.AppendChild(setting);
			//Apend Results to XML 
			root.AppendChild(comp);

			//General
			comp = xdoc.CreateElement(Component.General.ToString());
			//Font Color
			setting = xdoc.CreateElement("FontColor");
			setting.InnerText = this.General.FontColor;
			comp.AppendChild(setting);
			//Font Highlight Color
			setting = xdoc.CreateElement("FontHighlightColor");
			setting.InnerText = this.General.FontHighlightColor;
			comp.AppendChild(setting);
			//Menu Font Color
			setting = xdoc.CreateElement("MenuFontColor");
			setting.InnerText = this.General.MenuFontColor;
			comp.AppendChild(setting);
			//Menu Background Color
			setting = xdoc.CreateElement("MenuBackgroundColor");
			setting.InnerText = this.General.MenuBackgroundColor;
			comp.AppendChild(setting);
			//Apend General to XML 
			root.AppendChild(comp);

			// No declaration node was created, so the returned string is just the Theme element,
			// ready to store in Xml.
			return xdoc.OuterXml;
		}

		public string GetThemeFolder(HttpContext context)
		{
			string themesPath = FilePath.GetDirectory(context.Server.MapPath("~/Themes/"));
			// Id.Value needs the record to have an Id. The "N" format gives 32 hex digits with no
			// hyphens, the same form used in the URLs built by GetImage and CreateCssLink.
			string folderPath = System.IO.Path.Combine(themesPath, this.Id.Value.ToString("N"));
			// Creating the folder on first use lets GetImage and Archive list it without checking
			// that it exists.
			if(!System.IO.Directory.Exists(folderPath))
			{
				System.IO.Directory.CreateDirectory(folderPath);
			}
			return folderPath;
		}

		public string GetImage(string filePrefix, HttpContext context)
		{
			string[] imgs = System.IO.Directory.GetFiles(GetThemeFolder(context));
			foreach(string img in imgs)
			{
				// Compares the file name without its extension exactly and case-sensitively. For
				// example, prefix SideBar matches SideBar.png but not SideBarLogo.png. The first
				// match in Directory.GetFiles order wins.
				if(System.IO.Path.GetFileNameWithoutExtension(img) == filePrefix)
				{
					// Returns a site-rooted URL such as /Themes/<id>/SideBar.png, not the physical
					// path. Callers prefix it with relative segments.
					return "/Themes/" + this.Id.Value.ToString("N") + "/" + System.IO.Path.GetFileName(img);
				}
			}
			// An empty string means no image matched; callers test for it with IsNullOrEmpty.
			return "";
		}

		protected bool GetBoolFromString(string stringBool)
		{
			bool val = false;
			// Null, empty or unparsable text yields false. Accepted text is true or false in any
			// letter case.
			if(!bool.TryParse(stringBool, out val))
			{
				return false;
			}
			return val;
		}
		public static HtmlLink CreateCssLink(Guid uiThemeId)
		{
			HtmlLink lnk = new HtmlLink();
			// The href goes two directory levels up to theme.css in the theme's folder. Whether
			// the file exists is not checked.
			lnk.Attributes.Add("href", "../../Themes/" + uiThemeId.ToString("N") + "/theme.css");
			lnk.Attributes.Add("rel", "stylesheet");
			lnk.Attributes.Add("type", "text/css");
			return lnk;
		}

		/// <summary>
		/// Member names double as the XML element names of the component sections, through ToString
		/// in GenerateXml and nameof in ParseXml.
		/// </summary>
		public enum Component
		{
			[EnumLocalization("SR_UITheme_Component_LoginPageBody")]
			LoginPageBody,
			[EnumLocalization("SR_UITheme_Component_LoginPageIsland")]
			LoginPageIsland,
			[EnumLocalization("SR_UITheme_Component_MainMenu")]
			MainMenu,
			[EnumLocalization("SR_UITheme_Component_SideBar")]
			SideBar,
			[EnumLocalization("SR_UITheme_Component_Results")]
			Results,
			[EnumLocalization("SR_UITheme_Component_General")]
			General,
			[EnumLocalization("SR_UITheme_Component_Membership")]
			Membership
		}

		/// <summary>
		/// Member names are stored as text in the TileMethod attribute and compared against by
		/// classTileMethod.ValueCSS.
		/// </summary>
		public enum TileMethod
		{
			[EnumLocalization("SR_UITheme_TileMethod_None")]
			None,
			[EnumLocalization("SR_UITheme_TileMethod_Horizontal")]
			Horizontal,
			[EnumLocalization("SR_UITheme_TileMethod_Vertical")]
			Vertical,
			[EnumLocalization("SR_UITheme_TileMethod_Both")]
			Both
		}

		public class classBackgroundColor
		{
			public bool Enabled;
			public string Value = "";
			public classBackgroundColor()
			{
			}

		}

		public class classTileMethod
		{
			public string ValueCSS
			{
				get
				{
					// Compares the stored text to the enum names case-sensitively. Horizontal maps
					// to repeat-x, Vertical to repeat-y and Both to repeat; None, an empty string
					// or any other text gives no-repeat.
					if(Value == TileMethod.Horizontal.ToString())
					{
						return "repeat-x";
					}
					if(Value == TileMethod.Vertical.ToString())
					{
						return "repeat-y";
					}
					if(Value == TileMethod.Both.ToString())
					{
						return "repeat";
					}
					return "no-repeat";
				}
				// Assignments are discarded; the CSS value is always derived from Value.
				set
				{

				}
			}
			public string Value = "";
			public classTileMethod()
			{
			}
		}

		public class classBackgroundImage
		{
			public bool Enabled;
			public classTileMethod TileMethod = new classTileMethod();
			public classBackgroundImage()
			{
			}
		}

		public class classLogoImage
		{
			public bool Enabled;
			public classLogoImage()
			{
			}
		}

		public class classLoginPageBody
		{
			public classBackgroundColor BackgroundColor = new classBackgroundColor();
			public classBackgroundImage BackgroundImage = new classBackgroundImage();
			public classLoginPageBody()
			{
			}
		}

		public class classLoginPageIsland
		{
			public classBackgroundColor BackgroundColor = new classBackgroundColor();
			public classBackgroundImage BackgroundImage = new classBackgroundImage();
			public string Alignment = "";
			/// <summary>
			/// These defaults stay in place when the stored XML lacks the element or its text
			/// doesn't parse as an integer.
			/// </summary>
			public int Width = 300;
			public int Height = 150;
			public int TopMargin = 100;
			public int InputsPositionLeft = 0;
			public int InputsPositionTop = 0;
			public classLoginPageIsland()
			{
			}
		}

		public class classMainMenu
		{
			public classBackgroundColor BackgroundColor = new classBackgroundColor();
			public classLogoImage LogoImage = new classLogoImage();
			public classBackgroundImage BackgroundImage = new classBackgroundImage();
			public classMainMenu()
			{
			}
		}

		public class classSideBar
		{
			public classBackgroundColor BackgroundColor = new classBackgroundColor();
			public classLogoImage LogoImage = new classLogoImage();
			public classBackgroundImage BackgroundImage = new classBackgroundImage();
			public classSideBar()
			{
			}
		}

		public class classResults
		{
			/// <summary>
			/// Default colours are kept unless ParseXml finds the matching element. GenerateXml
			/// writes them out as-is.
			/// </summary>
			public string RowColor = "#c9c7b7";
			public string AlternateRowColor = "#d6d4c3";
			public string SelectedRowColor = "#c7782a";
			public classResults()
			{
			}
		}

		public class classGeneral
		{
			public string FontColor = "#202020";
			public string FontHighlightColor = "#c7782a";
			public string MenuBackgroundColor = "#1a4561";
			public string MenuFontColor = "#ffffff";
			public classGeneral()
			{
			}
		}

		public static Guid SetSideBarProperties(HttpContext context, HtmlGenericControl body, HtmlImage imgSideBarLogo, Guid currentUserId)
		{
			// Fallback style, used only when no theme record loads for the resolved id.
			string strStyle = "overflow:auto;background-color:#c9c7b7;background-image:url('../images/frame_background.png');background-repeat:no-repeat";
			UITheme theme = new UITheme();
			Guid uiThemeId = Guid.Empty;
			UIThemeMember member = new UIThemeMember();
			// A UIThemeMember row keyed by the user's id takes precedence over the site-wide
			// active theme.
			if(member.LoadByPrimaryKey(currentUserId)) //Theme is assigned to the individual user
			{
				uiThemeId = member.UIThemeId.Value;
			}
			else //Theme is assigned to the system default
			{
				XmlKeyedSection.ActiveTheme activeTheme = new XmlKeyedSection.ActiveTheme();
				// new Guid throws FormatException when ThemeId isn't a valid GUID string.
				uiThemeId = new Guid(activeTheme.ThemeId);
			}

			// On success the fallback style is replaced entirely and rebuilt from the SideBar
			// settings, adding each part only when it is enabled.
			if(theme.LoadByPrimaryKey(uiThemeId))
			{
				strStyle = "overflow:auto";
				if(theme.SideBar.BackgroundColor.Enabled)
				{
					strStyle += ";background-color:" + theme.SideBar.BackgroundColor.Value;
				}
				if(theme.SideBar.BackgroundImage.Enabled)
				{
					string src = theme.GetImage("SideBar", context);
					if(!string.IsNullOrEmpty(src))
					{
						// For example, with an enabled colour of #123456, tile method Horizontal
						// and SideBar.png present, the style becomes
						// overflow:auto;background-color:#123456;background-image:url('../../Themes/<id>/SideBar.png');background-repeat:repeat-x.
						strStyle += ";background-image:url('../.." + src + "')";
						strStyle += ";background-repeat:" + theme.SideBar.BackgroundImage.TileMethod.ValueCSS;
					}
				}
				if(imgSideBarLogo != null && theme.SideBar.LogoImage.Enabled)
				{
					var logoSrc = theme.GetImage("SideBarLogo", context);
					if(!string.IsNullOrEmpty(logoSrc))
					{
						// The logo is set only when it is enabled and a SideBarLogo file exists;
						// otherwise the control's Src is left untouched.
						imgSideBarLogo.Src = ".." + logoSrc;
					}
				}
			}else{
				if(imgSideBarLogo != null)
				{
					// The default logo applies only when no theme loaded.
					imgSideBarLogo.Src = "../images/dravobex.png";
				}
			}
			body.Attributes.Add("style", strStyle);
			// The resolved id is returned even when loading failed, so the caller learns which id
			// was looked up.
			return uiThemeId;
		}

		public byte[] Archive(HttpContext context)
		{
			// Scratch folder for the zip component, shared by all themes at ~/Themes/temp.
			string tempDir = context.Server.MapPath("~/Themes/") + "temp";
			if(!System.IO.Directory.Exists(tempDir))
			{
				System.IO.Directory.CreateDirectory(tempDir);
			}
			string themeDir = this.GetThemeFolder(context);
			Chilkat.Zip zip = new Chilkat.Zip();
			bool bUnlocked = zip.UnlockComponent("YOUR-CHILKAT-UNLOCK-CODE");
			zip.TempDir = tempDir;

			//Copy all files in the theme directory to the zip instance
			string[] files = System.IO.Directory.GetFiles(themeDir);
			// Only files directly in the theme folder are added, since Directory.GetFiles doesn't
			// return subfolders.
			foreach(string file in files)
			{
				zip.AppendOneFileOrDir(file, false);
			}

			//Replace theme.xml in the root of zip with the file also stored in DB
			Chilkat.ZipEntry _theme = zip.GetEntryByName("theme.xml");
			// Any theme.xml taken from disk is dropped, so the archive holds the database copy
			// under that name and the two don't collide.
			if(_theme != null)
				zip.DeleteEntry(_theme);
			//Create theme.xml in the zip from DB
			byte[] theme = Encoding.UTF8.GetBytes(this.Xml);
			// The record's Xml is encoded as UTF-8 and stored at the zip root as theme.xml.
			zip.AppendData("theme.xml", theme);

			//Write the zip to memory and fetch the output
			byte[] output = zip.WriteToMemory();
			// Disposed after WriteToMemory, because the returned byte array is all the caller
			// needs.
			zip.Dispose();

			return output;
		}

		#region ChildCollections

		[System.Xml.Serialization.XmlIgnore]
		public UIThemeMemberCollection UIThemeMemberCollectionByUIThemeId
		{
			get 
			{
				// Created and loaded only on first access. Later reads return the cached
				// collection until the setter clears it.
				if(_UIThemeMemberCollectionByUIThemeId == null)
				{
					_UIThemeMemberCollectionByUIThemeId = new UIThemeMemberCollection();
					// Uses the same named connection as this theme.
					_UIThemeMemberCollectionByUIThemeId.es.Connection.Name = this.es.Connection.Name;
					// Registration makes saving the theme also save this collection afterwards,
					// once ApplyPostSaveKeys has stamped the theme's Id on new members.
					this.SetPostSave("UIThemeMemberCollectionByUIThemeId", _UIThemeMemberCollectionByUIThemeId);
					
					// A theme without an Id gets an empty, unloaded collection, and its new
					// members receive the Id after the save.
					if(this.Id.HasValue)
					{
						_UIThemeMemberCollectionByUIThemeId.Query.Where(_UIThemeMemberCollectionByUIThemeId.Query.UIThemeId == this.Id);
						_UIThemeMemberCollectionByUIThemeId.Query.Load();

						_UIThemeMemberCollectionByUIThemeId.fks.Add("UIThemeId", this.Id);
					}
				}

				return _UIThemeMemberCollectionByUIThemeId;
			}
			
			set
			{
				// Only null is accepted. Setting null drops the cache and its post-save
				// registration, so the next get reloads from the database.
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_UIThemeMemberCollectionByUIThemeId != null)
				{
					this.RemovePostSave("UIThemeMemberCollectionByUIThemeId");
					_UIThemeMemberCollectionByUIThemeId = null;

					this.OnPropertyChanged("UIThemeMemberCollectionByUIThemeId");
				}
			} 		
		}

		[System.Xml.Serialization.XmlIgnore]
		public UIThemeStorage UIThemeStorage
		{
			get 
			{
				if(_UIThemeStorage == null)
				{
					_UIThemeStorage = new UIThemeStorage();
					_UIThemeStorage.es.Connection.Name = this.es.Connection.Name;
					// The storage row is keyed by this theme's Id and registered as a single
					// post-save child. It is loaded only when the theme already has an Id.
					this.SetPostOneSave("UIThemeStorage", _UIThemeStorage);
		
					if(this.Id.HasValue)
					{
						_UIThemeStorage.Query.Where(_UIThemeStorage.Query.Id == this.Id);
						_UIThemeStorage.Query.Load();
					}
				}

				return _UIThemeStorage;
			}
			
			set
			{
				// As with the member collection, only null is accepted, and it clears the cached
				// row and its registration.
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_UIThemeStorage != null)
				{
					this.RemovePostOneSave("UIThemeStorage");
					_UIThemeStorage = null;

					this.OnPropertyChanged("UIThemeStorage");
				}
			} 		
		}
		
		#endregion
		
		
		#region Protected Members
		protected override List<EntitySpaces.Core.esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<EntitySpaces.Core.esPropertyDescriptor> props = new List<EntitySpaces.Core.esPropertyDescriptor>();
			// Exposes the member collection as the only hierarchical child property, with a blank
			// UIThemeMember describing its item type.
			props.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "UIThemeMemberCollectionByUIThemeId", typeof(UIThemeMemberCollection), new UIThemeMember()));
			return props;
		}
	
		/// <summary>
		/// Nothing is applied before the save; child keys are set afterwards in the post-save
		/// hooks.
		/// </summary>
		override protected void ApplyPreSaveKeys()
		{
		}
		
		override protected void ApplyPostSaveKeys()
		{
			if(_UIThemeMemberCollectionByUIThemeId != null)
			{
				foreach(UIThemeMember obj in _UIThemeMemberCollectionByUIThemeId)
				{
					// Only newly added members take the saved theme's Id; existing members keep
					// their stored UIThemeId.
					if(obj.es.IsAdded)
					{
						obj.UIThemeId = this.Id;
					}
				}
			}
		}
		
		override protected void ApplyPostOneSaveKeys()
		{
			if(_UIThemeStorage != null)
			{
				// Only a newly added storage row takes the theme's Id, which is also its own key.
				if(_UIThemeStorage.es.IsAdded)
				{
					_UIThemeStorage.Id = this.Id;
				}
			}
		}

		protected override IMetadata Meta
		{
			get
			{
				return UIThemeMetadata.Meta();
			}
		}

		protected override esUIThemeQuery GetDynamicQuery()
		{
			// Query and GetDynamicQuery build and return the same cached object, so conditions
			// added through one are seen by the other.
			if(this.query == null)
			{
				this.query = new UIThemeQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		#endregion

		#region Query Logic
		[System.ComponentModel.Browsable(false)]
		public UIThemeQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new UIThemeQuery();
					InitQuery(this.query);
				}
				return this.query;
			}
		}

		public void QueryReset()
		{
			// The next Query or GetDynamicQuery access creates a fresh query.
			this.query = null;
		}

		public bool Load(UIThemeQuery query)
		{
			// The caller's query replaces the cached one and becomes what Query returns from then
			// on.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}
}

/*
 * Translates user-interface text through a static table of source-to-translated strings loaded
 * from files, and collects every untranslated string it meets so the list can be saved for later
 * translation. Controls and tool strip items are walked recursively, and each text goes through
 * TranslateText. The table and the pending list are shared static state, so a translation must be
 * loaded before forms are translated for lookups to find anything.
 */
using FMReaderRO.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace FMReaderRO
{
	public static class Translator
	{
		public static string TranslateText(this string txt)
		{
			// Text that is blank, a whole number or already a translation passes through untouched
			// and is never queued, as does a short name such as COM3 that starts with COM and has
			// fewer than six characters.
			if (!Settings.Default.Translate// If translator is OFF
				|| (string.IsNullOrEmpty(txt) || string.IsNullOrEmpty(txt.Trim())
					|| int.TryParse(txt, out int g) || Dictionary.ContainsValue(txt)
					|| txt.StartsWith("COM") && txt.Length < 6))// If it's an int/cifra
				return txt;
			else if (Dictionary.ContainsKey(txt))// Is already translated
				return Dictionary[txt];
			// Strings that parse as a Version, such as 1.0.2, are left as they are and not queued;
			// any other string throws here and falls through.
			try
			{
				new Version(txt);
				return txt;
			}
			catch { }
			//--- Ad 2 text for translate if it's  new
			if (!ToTranslate.Contains(txt))
				ToTranslate.Add(txt);
			// Untranslated text is returned unchanged, so the interface shows the original until a
			// translation is loaded.
			return txt;
		}

		// Translates the control's text and its children's, with the items of tool strips
		// and status strips, their drop-down items and tool tips
		public static void TranslateChildren(this Control control)
		{
			control.Text = control.Text.TranslateText();
			foreach (Control child in control.Controls)
				child.TranslateChildren();
			// Tool strip items are not in Controls, so they are walked separately.
			if (control is ToolStrip strip)
				foreach (ToolStripItem item in strip.Items)
					TranslateItem(item);
		}

		static void TranslateItem(ToolStripItem item)
		{
			item.Text = item.Text.TranslateText();
			item.ToolTipText = item.ToolTipText.TranslateText();
			if (item is ToolStripDropDownItem dropDown)
				foreach (ToolStripItem child in dropDown.DropDownItems)
					TranslateItem(child);
		}

		// Incarcam textele
		public static void LoadTranslationFile(string filename, Encoding enc)
		{
			try
			{
				string content = File.ReadAllText(filename, enc);
				LoadTranslation(content);
			}
			catch (Exception ex)
			{
				Console.Write(ex.Message);
			}
		}
		public static void LoadTranslation(string text)
		{
			try
			{
				// Entries are separated by a line of five asterisks, and each has the form
				// source@translation.
				string[] lines = text.Split(splitter_rows, StringSplitOptions.RemoveEmptyEntries);
				foreach (string line in lines)
					try
					{
						// Splitting into at most two parts keeps any further '@' inside the
						// translation.
						string[] splitted = line.Split(splitter_inline_text.ToCharArray(), 2, StringSplitOptions.RemoveEmptyEntries);
						if (splitted.Length > 1)
						{
							string en = splitted[0], ro = splitted[1];
							// For a repeated source text, the first entry wins.
							if (!Dictionary.ContainsKey(en))
								Dictionary.Add(en, ro);
						}
						else
						{
							Console.Write(splitted);
						}
					}
					catch (Exception ex)
					{
						Console.WriteLine(ex.Message);
					}
			}
			catch (Exception ex)
			{
				Console.Write(ex.Message);
			}
		}

		// Incarcam textele
		public static void LoadToTranslateFile(string filename, Encoding enc)
		{
			try
			{
				string content = File.ReadAllText(filename, enc);
				string[] lines = content.Split(splitter_rows, StringSplitOptions.RemoveEmptyEntries);
				foreach (string line in lines)
					try
					{
						// Only the text before the first '@' is kept, so both saved pending files
						// and full translation files can be read here.
						string[] splitted = line.Split(splitter_inline_text.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
						string en = splitted[0];
						if (!ToTranslate.Contains(en))
							ToTranslate.Add(en);
					}
					catch { }
			}
			catch { }
		}

		// Save texts still to translate
		public static void SaveToTranslate(string filename, Encoding enc)
		{
			try
			{
				if (ToTranslate.Count > 0)
				{
					// The file is rewritten from scratch, and left alone when nothing is pending.
					File.Delete(filename);
					foreach (string key in ToTranslate.OrderBy(t => t))
						File.AppendAllText(filename, key + splitter_inline_text + "\r\n*****\r\n", enc);
				}
			}
			catch { }
		}

		private static string[] splitter_space = new string[] { " " };
		private static string[] splitter_rows = new string[] { "\r\n*****\r\n" };
		private static string splitter_inline_text = "@";
		private static Dictionary<string, string> Dictionary = new Dictionary<string, string>();
		private static List<string> ToTranslate = new List<string>();
	}
}

/*
 * Copies the state of tagged content controls in one document into named document variables of
 * another, showing each written name in a MsgInfo window. The tag supplies the variable name. The
 * control type decides the value: for types "3" and "4", the value of the matching dropdown entry;
 * for type "8", TRUE or FALSE from Checked; otherwise, the trimmed range text. A failed variable
 * write closes the data objects and the document and returns false; otherwise the method returns
 * true.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Advantage.Data.Provider;

namespace tManager
{
	public partial class Form1 : Form
	{
		public bool LookContentControls(object oTbDoc, object oDoc, AdsConnection conGen, AdsCommand cmdGen)
		{
			AdsDataReader reader = null;
			int pipeIndex = -1;
			MsgInfo msgInfo = new MsgInfo("Updating...");
			msgInfo.Show();
			foreach (dynamic contentControl in (IEnumerable)((dynamic)oDoc).ContentControls)
			{
				string variableValue = "";
				string variableName = "";
				if (contentControl.Tag != null)
				{
					string controlType = contentControl.Type.ToString();
					string tag = contentControl.Tag.ToString().TrimEnd();
					try
					{
						// A control without placeholder text gets its current text as placeholder,
						// so the comparison below treats that text as unchanged; any failure here
						// skips the control.
						if (contentControl.PlaceholderText == null && controlType != "8")
						{
							contentControl.SetPlaceholderText(contentControl.Range.Text);
						}
					}
					catch
					{
						continue;
					}
					bool isStarred = ControlExtensions.Left(tag, 1) == "*";
					bool showsPlaceholder = controlType != "8" && contentControl.PlaceholderText.Value == contentControl.Range.Text;
					// A starred tag is skipped unless it still shows its placeholder. Any control
					// showing its placeholder gets its tag minus the first character as name and a
					// single space as value, e.g. "*Fax" gives Fax = " ".
					if (isStarred || showsPlaceholder)
					{
						if (!showsPlaceholder)
						{
							continue;
						}
						variableName = tag.Substring(1);
						variableValue = " ";
					}
					if (controlType == "3" || controlType == "4")
					{
						foreach (dynamic entry in (IEnumerable)contentControl.DropdownListEntries)
						{
							if (entry.Text == contentControl.Range.Text)
							{
								if (ControlExtensions.Left(tag, 1) == "+" && contentControl.PlaceholderText.Value != contentControl.Range.Text)
								{
									variableName = tag.Substring(1);
									// A "++" tag, e.g. "++Abt", names Abt and looks up the
									// upper-cased entry value in KUERZEL. A hit replaces the value
									// with GetVkpDatei2 of WORDVRL. The continue only moves to the
									// next dropdown entry.
									if (ControlExtensions.Left(variableName, 1) == "+")
									{
										variableName = tag.Substring(2);
										variableValue = entry.Value.TrimEnd().ToUpper();
										try
										{
											cmdGen.CommandText = "SELECT WORDVRL,KUERZEL FROM [" + Globals.ctmDatabase + "] WHERE RTRIM(Upper(KUERZEL)) = :kuerzel";
											cmdGen.Parameters.Clear();
											cmdGen.Parameters.Add(new AdsParameter("kuerzel", variableValue));
											reader = cmdGen.ExecuteReader();
											if (reader.HasRows)
											{
												reader.Read();
												variableValue = GlobalMethods.GetVkpDatei2(reader["WORDVRL"].ToString().TrimEnd());
											}
											reader.Close();
											continue;
										}
										catch
										{
											if (reader != null) reader.Close();
											continue;
										}
										finally
										{
											cmdGen.Parameters.Clear();
										}
									}
									variableValue = entry.Value.TrimEnd();
								}
							}
						}
					}
					else if (controlType == "8")
					{
						// Anything from the pipe on is dropped, so "+Ok|x" names Ok.
						pipeIndex = tag.IndexOf("|");
						if (pipeIndex != -1)
						{
							tag = tag.Substring(0, pipeIndex);
						}
						if (ControlExtensions.Left(tag, 1) == "+")
						{
							variableName = tag.Substring(1);
						}
						else
						{
							variableName = tag.TrimEnd();
						}
						if (contentControl.Checked)
						{
							variableValue = "TRUE";
						}
						else
						{
							variableValue = "FALSE";
						}
					}
					else if (ControlExtensions.Left(tag, 1) == "+" && contentControl.PlaceholderText.Value != contentControl.Range.Text)
					{
						variableName = tag.Substring(1);
						variableValue = contentControl.Range.Text.TrimEnd();
					}
					// An empty name means this control sets no variable.
					if (!string.IsNullOrEmpty(variableName))
					{
						try
						{
							((dynamic)oTbDoc).Variables[variableName].Value = variableValue;
							msgInfo.SetText(variableName);
						}
						catch
						{
							GlobalMethods.CloseDataServer(conGen, null, cmdGen);
							msgInfo.Close();
							MessageBox.Show("DocVariable Replace Error");
							try
							{
								((dynamic)oDoc).Close();
							}
							catch
							{
							}
							Application.UseWaitCursor = false;
							return false;
						}
					}
				}
			}
			msgInfo.Close();
			return true;
		}
	}
}

using System.Collections;

namespace Dravobex.NetExt.Text
{
	/// <summary>
	/// One switch with its parameters; parameters is never null, and an empty array means no
	/// parameters.
	/// </summary>
	public class CLPair
	{
		public string  sSwitch = "";
		public string[] parameters = new string[0];


		public CLPair(string sSwitch, string[] parameters)
		{
			this.sSwitch = sSwitch;
			if (!(parameters == null))
				this.parameters = parameters;
		}

	}
	public class CommandLineParser
	{
		/// <summary>
		///  Parse the command line, assuming it should follow MS style parsing rules. 
		///  MS makes available a string precisely in this format. 
		///  Set up to parse a Win32 command line. 
		/// </summary>
		private System.Collections.ArrayList CLPairsArray = new System.Collections.ArrayList();
		/// <summary>
		/// A token starting with - or / opens a new switch and closes the previous one. Example:
		/// "/a x /b" gives a with [x] and b with [].
		/// </summary>
		public CommandLineParser(string[] CommandLineArgsOnly) //Requires the array to contain only switches and parameters; not the executable name
		{
			 //structure:  /switch [parameters]*

			string  sSwitch = string.Empty; //current switch
			ArrayList alParms = new ArrayList(); //current parm string arraylist
			foreach (string  param in CommandLineArgsOnly)
			{
				// Empty tokens are treated as parameters, so the check for Length > 0 avoids
				// Substring throwing on them.
				if (param.Length > 0 && (param.Substring(0, 1) == "-" || param.Substring(0, 1) == "/")) //start or finish switch
				{
					// Parameters before the first switch are dropped, since nothing is saved while
					// sSwitch is empty.
					if (!(sSwitch == string.Empty))
					{
						CLPairsArray.Add(new CLPair(sSwitch, ((string[]) alParms.ToArray(typeof(string)))));
					}

					//regardless, begin new switch definition
					sSwitch = string.Empty;
					alParms = new ArrayList();
					// A bare "-" or "/" leaves sSwitch empty, so its later parameters are dropped
					// as well.
					if (param.Length > 1)
						sSwitch = param.Substring(1);
				}
				else //add param
				{
					string sParam = param;
					if (sParam.Length > 0)
					{
						// Strips at most one leading and one trailing quote; a single "\"" becomes
						// an empty parameter.
						if (sParam.Substring(0, 1) == "\"") //if the string begins with a double-quote
							sParam = sParam.Substring(1); //strip it off
					}
					if (sParam.Length > 0) //if still present
					{
						if (sParam.Substring(sParam.Length - 1) == "\"") //and ends with one, strip
							sParam = sParam.Substring(0, sParam.Length - 1);
					}
					alParms.Add(sParam); //add to the params collection for this switch
				}

			}
			//finish last switch def, if present
			if (!(sSwitch == string.Empty))
			{
				CLPairsArray.Add(new CLPair(sSwitch, ((string[]) alParms.ToArray(typeof(string)))));
			}

		}

		public CLPair[] CLPairs
		{
			get
			{
				// Copies into a new array each time, so callers cannot change the stored list.
				CLPair[] clps = new CLPair[CLPairsArray.Count]; //return array instead of arraylist
				for(int i=0;i<CLPairsArray.Count;i++)
				{
					CLPair clp = (CLPair)CLPairsArray[i];
					clps[i] = clp;
				}
				return clps;
			}
		}
	}
}

using System.IO;
using UnityEngine;
using System.Collections;

// Example of use:
/*		
		TextParser tp = new TextParser();	
		
		tp.Load(false, "nameOfFile");
		
		tp.ForwardTo("Name:");
		
		while(tp.Next())
		{
			Debug.Log(tp.GetToken());
			if(tp.IsToken("End:")) return;
		}	
*/

public class TextParser
{
	/// <summary>
	/// Whole input text; tokens are split on spaces, tabs and newlines, text in double quotes forms
	/// one token, and lines starting with // are skipped.
	/// </summary>
	char[] m_Buffer;	// Buffer containing the initial file data we want to parse.
	
	System.Collections.ArrayList m_Tokens = new System.Collections.ArrayList();
						// Collection of delimited tokens from the buffer.
						
	int m_iToken = -1;	// Index of the current token.
	
	public TextParser()
	{
	}
	
	// Load the given file into the buffer, then analyze it, and extract tokens we'll use for metadata.	
	public void Load(bool isDownloaded, string data)
	{
		string sTemp = string.Empty;
		string sBuffer = string.Empty;

		if(isDownloaded == true){
			sBuffer = data;
		}else{

			StreamReader file = new StreamReader(data);

			while((sTemp = file.ReadLine()) != null) {
				// Lines are rejoined with '\n' so line comments still end at a newline.
				sBuffer += sTemp + '\n';	
			}

			file.Close();	// Close file.
		}




		this.m_Buffer = sBuffer.ToCharArray();
	
		this.Analyze();
		
		return;
	}

	// Load text from string.
	public void LoadFromBuffer(string sBuffer)
	{
		this.m_Buffer = sBuffer.ToCharArray();
	
		this.Analyze();
		
		return;
	}	
	
	// This function traverses the buffer and extracts all possible metadata tokens.
	private void Analyze()
	{
		// A token longer than 4096 chars overruns this buffer and throws.
		char[] buffer = new char[4096];		// We don't expect to find any tokens over 4K chars long.
		int isp = 0;						// Pointer in the 'buffer'.
		bool bStrMode = false;
	
		int i = 0;
		while (i < this.m_Buffer.Length)
		{
			// First we check if we've hit a comment.
			if (m_Buffer[i] == '/' && i<m_Buffer.Length-1 && m_Buffer[i+1]=='/')
			{
				while (m_Buffer[i]!='\n') 
				{
					i++;
					if (i>=m_Buffer.Length) break;
				}
				if (i>=m_Buffer.Length) break;
			}

			// The opening quote is skipped; the character after it is then read in string mode.
			if(bStrMode == false && this.m_Buffer[i] == '"'){
				bStrMode = true;
				i++;
			}
						
			if(bStrMode == false && (this.m_Buffer[i] == '\n' || this.m_Buffer[i] == ' ' || this.m_Buffer[i] == '\t') || 
				bStrMode == true && this.m_Buffer[i] == '"') // If we hit a splitter.
			{
				// We look to see if there's already something in 'buffer' before we found the splitter.
				if (isp > 0) 
				{
					// we parse out the bufer and add a new token.
					this.m_Tokens.Add(new string(buffer, 0, isp).Trim());
					isp = 0;
					bStrMode = false;
				}
			}
			else 
			{
				// NOTE: I don't trim or anything in this case because our buffer has a max size of 4K and we expect a 
				// lot of iters. Better to reduce the number of operations inside this loop, and trim only at the time of adding 
				// a token.
				buffer[isp] = this.m_Buffer[i];
				isp++;
			}
			
			i++;
		}			
		// Add whatever remains in 'buffer' when the text ends without a splitter.
		if (isp > 0)
		{
			this.m_Tokens.Add(new string(buffer, 0, isp).Trim());
		}
	} // Analyze().

	// Moves forward 1 token.
	public bool Next()
	{
		this.m_iToken++;
		
		// Returns false once past the last token; GetToken must not be called then.
		return this.m_iToken < this.m_Tokens.Count;
	}	
	
	// Resets the index pointing to the current token.
	public void Rewind()
	{
		this.m_iToken = -1;
	}
	
	// Moves directly to the next location holding the given token.
	public bool ForwardTo(string sToken)
	{
		// Matches the current token first, so repeated calls with the same token do not advance.
		if (m_iToken != -1 && this.IsToken(sToken)) return true;
		
		int iSaved = this.m_iToken;
		
		// First we try to look forward.
		while (this.Next())
    	{
    		if (this.IsToken(sToken)) return true;
    	}
		
		// On failure the position is restored as it was before the search.
		this.m_iToken = iSaved;
		 
		return false;
	}
	
	public bool IsToken(string sText){
		return sText == this.GetToken();
	}
	
	public string GetToken(){
		return (string)this.m_Tokens[this.m_iToken];
	}

	public int GetInt(){
		int i = int.Parse(this.GetToken());
		return i;
	}

	public float GetFloat(){
		float f = float.Parse(this.GetToken());
		return f;
	}
	
	public Vector2 GetVector2(){
		// Multi-value getters advance the token pointer, leaving it on the last value read.
		float x = this.GetFloat();this.Next();
		float y = this.GetFloat();
		return new Vector2(x, y);		
	}	
	
	public Vector3 GetVector3(){
		float x = this.GetFloat();this.Next();
		float y = this.GetFloat();this.Next();
		float z = this.GetFloat();
		return new Vector3(x, y, z);		
	}
	
	public Color GetColorRGB(){
		// Colour tokens are 0-255, e.g. 128 becomes 0.502.
		float r = this.GetFloat() / 255;this.Next();
		float g = this.GetFloat() / 255;this.Next();
		float b = this.GetFloat() / 255;
		return new Color(r,g,b,1.0f);		
	}
	
	public Color GetColorRGBA(){
		float r = this.GetFloat() / 255;this.Next();
		float g = this.GetFloat() / 255;this.Next();
		float b = this.GetFloat() / 255;this.Next();
		float a = this.GetFloat() / 255;
		return new Color(r,g,b,a);		
	}

	// Prints all tokens. Only used for debugging.
	public void LogTokens(){
		for(int i = 0; i < this.m_Tokens.Count; i ++){
			Debug.Log((string)this.m_Tokens[i]);
		}
	}
}

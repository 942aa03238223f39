/*
 * Holds a plane's paint scheme and turns it into and back from one comma-separated text line. The
 * scheme is two texture ids, a set of decal ids and a list of colors. GetSaveString writes texAid,
 * texBid, a decal count followed by each decal id, then a color count followed by each color as
 * eight hex digits. LoadFromString reads the fields back in the same order with a running index.
 * CopyFrom makes a field-by-field copy of another setup.
 */
using UnityEngine;
[System.Serializable]
public class PlaneColorSetup {
  public int texAid;
  public int texBid;
  public Decal[] decals;
  public Color[] colors;

  public PlaneColorSetup () {}

  public void CopyFrom (PlaneColorSetup s) {
    texAid = s.texAid;
    texBid = s.texBid;
    // The copy always has six decal slots. Source decals past the sixth are dropped, and slots the
    // source lacks keep id 0.
    int i = 6;
    decals = new Decal[i];
    while (i-->0) {
      decals[i] = new Decal ();
      decals[i].id = 0;
      if (i<s.decals.Length) {
        decals[i].CopyFrom (s.decals[i]);
      }
    }
    i = s.colors.Length;
    colors = new Color[i];
    while (i-->0) {
      colors[i] = new Color();
      colors[i].r = s.colors[i].r;
      colors[i].g = s.colors[i].g;
      colors[i].b = s.colors[i].b;
      colors[i].a = s.colors[i].a;
    }
  }

  public string GetSaveString () {
    int i = 0;
    string s = string.Empty;
    // Every field ends with a comma. For example, texAid 3, texBid 1, no decals and one white
    // color gives "3,1,0,1,FFFFFFFF,".
    s = s + texAid + ',' + texBid + ',';
    if (decals == null) s += "0,"; else {
      s = s + decals.Length + ',';
      i = 0;
      while (i<decals.Length) {
        s = s + decals[i].id + ',';
        i++;
      }
    }
    if (colors == null) s += "0,"; else {
      s = s + colors.Length + ',';
      i = 0;
      while (i<colors.Length) {
        s = s + RGBA2Hex (colors[i])+',';
        i++;
      }
    }
    return s;
  }

  public void LoadFromString (string s) {
    // The trailing comma makes Split return an empty last element, which is never read.
    string[] sr = s.Split (',');
    texAid = int.Parse (sr[0]);
    texBid = int.Parse (sr[1]);
    int i = 0, l = 0, d = 2;
    l  = int.Parse (sr[d++]);
    if (l>0) {
      decals = new Decal[l];
      i = 0;
      while (i<l) {
        decals[i] = new Decal ();
        decals[i].id = int.Parse (sr[d++]);
        i++;
      }
    } else decals = null;
    l = int.Parse (sr[d++]);
    if (l > 0) {
      colors = new Color[l];
      i = 0;
      while (i<l) {
        colors[i] = Hex2RGBA (sr[d++]);
        i++;
      }
    } else colors = null;
  }

  /// <summary>
  /// decim must be 0 to 15, because it indexes the sixteen-digit string directly.
  /// </summary>
  public string GetHex(int decim) {
    string hexV = "0123456789ABCDEF";
    return string.Empty+hexV[decim];
  }

   /// <summary>
   /// Only '1' to '9' and uppercase 'A' to 'F' are matched; '0' and any other character fall
   /// through to 0.
   /// </summary>
   public int HexToInt(char hexChar) {
    switch (string.Empty+hexChar) {
       case "1": return 1;
       case "2": return 2;
       case "3": return 3;
       case "4": return 4;
       case "5": return 5;
       case "6": return 6;
       case "7": return 7;
       case "8": return 8;
       case "9": return 9;
       case "A": return 10;
       case "B": return 11;
       case "C": return 12;
       case "D": return 13;
       case "E": return 14;
       case "F": return 15;
   }
   return 0;
  }

  /// <summary>
  /// Each channel is scaled to 0..255 and truncated, then split into a high digit (value/16) and a
  /// low digit (value%16). For example, 0.5 becomes 127, which is 7 and 15, or "7F".
  /// </summary>
  private string RGBA2Hex(Color color) {
    int r1 = (int)(color.r*255f);
    int g1 = (int)(color.g*255f);
    int b1 = (int)(color.b*255f);
    int a1 = (int)(color.a*255f);
    string r = GetHex((int)Mathf.Floor(r1/16));
    string r2 = GetHex((int)Mathf.Round(r1%16));
    string g = GetHex((int)Mathf.Floor(g1/16));
    string g2 = GetHex((int)Mathf.Round(g1%16));
    string b = GetHex((int)Mathf.Floor(b1/16));
    string b2 = GetHex((int)Mathf.Round(b1%16));
    string a = GetHex((int)Mathf.Round(a1/16));
    string a2 = GetHex((int)Mathf.Round(a1%16));
    return r + r2 + g + g2 + b + b2 + a + a2;
  }

  /// <summary>
  /// Reads the first eight characters in pairs, as high digit times 16 plus low digit, over 255.
  /// "7F" gives 127/255, about 0.498.
  /// </summary>
  private Color Hex2RGBA(string color) {
    float r = ((HexToInt (color[1]) + HexToInt (color[0])*16f)/255f);
    float g = ((HexToInt (color[3]) + HexToInt (color[2])*16f)/255f);
    float b = ((HexToInt (color[5]) + HexToInt (color[4])*16f)/255f);
    float a = ((HexToInt (color[7]) + HexToInt (color[6])*16f)/255f);
    return new Color(r, g, b, a);
  }
}

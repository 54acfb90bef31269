using UnityEngine;

public class Helper
{
  public static bool IsValidUrl( string url )
  {
    int schemeDelimiterPos = url.IndexOf( "://" );
    if ( schemeDelimiterPos == -1 )
      return false;

    // check if the scheme is http so the web site is available to everyone
    var scheme = url.Substring( 0, schemeDelimiterPos );
    if ( scheme.ToUpper() != "HTTP" )
      return false;

    // find the "investment-areas" phrase (it's hardcoded)
    var rest = url.Substring( schemeDelimiterPos + 3 );

    var parts = rest.Split( '/' );
    var investmentAreasPhrasePos = -1;
    for ( var i = 0; i < parts.Length; i++ )
    {
      if ( parts[i].ToUpper() == "INVESTMENT-AREAS" )
      {
        investmentAreasPhrasePos = i;
        break;
      }
    }

    if ( investmentAreasPhrasePos == -1 || investmentAreasPhrasePos == parts.Length - 1 )
      return false;

    // in the next part there is id (which is followed by ',') but the name of the page is skipped
    var idPart = parts[investmentAreasPhrasePos + 1];
    var leftCommaPos = idPart.IndexOf( ',' );
    if ( leftCommaPos == -1 )
      return false;
    var idAsStr = idPart.Substring( 0, leftCommaPos );

    int id;
    if ( !int.TryParse( idAsStr, out id ) )
      return false;

    return true;
  }

  public static QrCodeData CreateQrCodeDataFromUrl( string url )
  {
    int schemeDelimiterPos = url.IndexOf( "://" );
    if ( schemeDelimiterPos == -1 )
      return null;

    // check if the scheme is http so the web site is available to everyone
    var scheme = url.Substring( 0, schemeDelimiterPos );
    if ( scheme.ToUpper() != "HTTP" )
      return null;

    // find the "investment-areas" phrase (it's hardcoded)
    var rest = url.Substring( schemeDelimiterPos + 3 );

    var parts = rest.Split( '/' );
    var investmentAreasPhrasePos = -1;
    for ( var i = 0; i < parts.Length; i++ )
    {
      if ( parts[i].ToUpper() == "INVESTMENT-AREAS" )
      {
        investmentAreasPhrasePos = i;
        break;
      }
    }

    if ( investmentAreasPhrasePos == -1 || investmentAreasPhrasePos == parts.Length - 1 )
      return null;

    // in the next part there is id (which is followed by ',') but the name of the page is skipped
    var idPart = parts[investmentAreasPhrasePos + 1];
    var leftCommaPos = idPart.IndexOf( ',' );
    if ( leftCommaPos == -1 )
      return null;
    var idAsStr = idPart.Substring( 0, leftCommaPos );

    int id;
    if ( !int.TryParse( idAsStr, out id ) )
      return null;

    QrCodeData qrCode = new QrCodeData();
    qrCode.destinationUrl = url;
    qrCode.id = id;

    return qrCode;
  }

  public static string GetCurrentLanguageString()
  {
    return GlobalInfo.getLanguageAsString();
  }

  public static string QrCodeToXmlUrl( QrCodeData qrCode )
  {
    var url = "http://download.investment-portal.example/" +
      "Logic/Services/ExternalData.php?type=IAData&investment_area=" +
      qrCode.id.ToString() + "&lang=" + GetCurrentLanguageString();

    return url;
  }
}

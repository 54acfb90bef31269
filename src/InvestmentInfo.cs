/*
 * Holds the descriptive text, photo URLs and loaded photo textures of one investment, with
 * position defaulting to -1. Clone copies the fields and builds new lists with the same elements,
 * so adding or removing items in the clone leaves the source lists unchanged while the textures
 * themselves stay shared.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvestmentInfo
{
  public int position = -1;
  public string name = "";
  public string localization = "";
  public string area = "";
  public string expansion = "";
  public string purpose = "";
  public string access = "";
  public string highway = "";

  public List<string> photo_urls = new List<string>();
  public List<Texture2D> photos = new List<Texture2D>();

  public InvestmentInfo Clone()
  {
    InvestmentInfo newInv = new InvestmentInfo();
    newInv.position = position;
    newInv.name = name;
    newInv.localization = localization;
    newInv.area = area;
    newInv.expansion = expansion;
    newInv.purpose = purpose;
    newInv.access = access;
    newInv.highway = highway;
    newInv.photo_urls = new List<string>( photo_urls );
    newInv.photos = new List<Texture2D>( photos );

    return newInv;
  }
}

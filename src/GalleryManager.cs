/*
 * Keeps one gallery per investment offer, filling it with placeholder textures named "default" and
 * downloading the real photo only when a placeholder is shown. showImage wraps the index,
 * publishes the texture through CurrentImage and starts the download coroutine, which swaps the
 * texture in and re-shows it if the viewer is still on that photo. loadInvestmentInfo must run
 * before paging, since every other method works on the offer it selects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GalleryManager : MonoBehaviour 
{
    #region Working data
    /// <summary>
    /// Keyed by position; the first info loaded for a position is kept and later ones with the same
    /// position are ignored.
    /// </summary>
    private Dictionary<int, InvestmentInfo> id_to_ii = new Dictionary<int, InvestmentInfo>();    
    private Texture2D current_image = null;
    private InvestmentInfo current_info = null;
    private int current_image_counter = 0;
    #endregion

    #region Properties
    public Texture2D CurrentImage
    {
        get
        {
            return this.current_image;
        }
    }
    #endregion
    
    #region Private methods
    private IEnumerator downloadImage(int photo_nr)
    {
        // The offer is kept, so a download that ends after another offer is loaded fills its own.
        InvestmentInfo info = current_info;
        Debug.Log("Start downloading..."+current_info.photo_urls[photo_nr]);
        WWW www = new WWW(current_info.photo_urls[photo_nr]);
        yield return www;
        // On failure the placeholder stays, so showing this photo again starts a new download.
        if ((www != null) && (www.error == null))
        {
            info.photos[photo_nr] = www.texture;
            // Renaming away from "default" is what stops showImage and isCurrentDownloaded from
            // treating it as a placeholder.
            info.photos[photo_nr].name = "downloaded";
            // Only redisplays if the user has neither loaded another offer nor paged to another
            // photo during the download.
            if (current_info == info && current_image_counter == photo_nr)
            {
                showImage(photo_nr);
            }            
        }
        Debug.Log("Stopped downloading...");
    }
    #endregion

    #region Public methods
    public void loadInvestmentInfo(InvestmentInfo ii)
    {
        if (ii == null)
        {
            return;
        }
        // Placeholders are added only on first load, so reloading an offer does not grow its photo
        // list.
        if (!id_to_ii.ContainsKey(ii.position))
        {
            id_to_ii.Add(ii.position,ii);
            // Empty URLs are dropped, so each photo keeps the index of its URL.
            ii.photo_urls.RemoveAll(string.IsNullOrEmpty);
            foreach (string url in ii.photo_urls)
            {
                Texture2D empty = Resources.Load("test_image") as Texture2D;
                empty.name = "default";
                ii.photos.Add(empty);
            }
            Debug.Log("Added: "+id_to_ii[ii.position].position);
        }
        // Resets to the first photo without showing it; CurrentImage keeps the earlier texture
        // until showImage is called.
        current_image_counter = 0;
        current_info = id_to_ii[ii.position];
        if (current_info != null)
        {
            Debug.Log("Loaded textures: "+current_info.photos.Count);
        }
    }

    public void showNext()
    {
        Debug.Log("Show me next image");
        // The counter is bumped before showImage wraps it, e.g. with 3 photos index 2 goes to 3,
        // then to 0.
        showImage(++current_image_counter);
    }

    public void showPrev()
    {
        Debug.Log("Show me perv image");
        showImage(--current_image_counter);
    }

    public void showImage(int nr)
    {
        if (current_info == null)
        {
            Debug.Log("Current II is NULL");
            return;
        }

        if (current_info.photos == null)
        {
            Debug.Log("Downloaded images are NULL");
            return;
        }

        if (current_info.photos.Count < 1)
        {
            Debug.Log("Downloaded images size is LT 1");
            return;
        }
        
        current_image_counter = nr;

        // Stepping back from the first photo lands on the last, e.g. -1 becomes Count-1.
        if (current_image_counter < 0)
        {
            current_image_counter = current_info.photos.Count-1;
        }
        if (current_image_counter >= current_info.photos.Count)
        {
            current_image_counter = 0;
        }
        Debug.Log("Current image: " + current_image_counter);
        current_image = current_info.photos[current_image_counter];
        
        if (current_image.name == "default")
        {
            Debug.Log("Need to download image...");
            StartCoroutine( downloadImage(current_image_counter));
        }
    }

    public bool isCurrentDownloaded()
    {
        if (current_info == null)
        {
            return false;
        }

        if (current_info.photos == null)
        {
            return false;
        }

        if (current_info.photos.Count < 1)
        {
            return false;
        }

        // True once the current photo has been replaced by a downloaded texture.
        return current_info.photos[current_image_counter].name != "default";
    }
    #endregion
}

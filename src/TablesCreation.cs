/*
 * Seeds a Parse backend with sample data when the component starts. It uploads the icon texture
 * and then the image texture as PNG files. Only after both succeed does it create one
 * DevelopmentVersion row, two CrossPromotion rows (carousel and icon), and six rows in each of
 * PromotionExampleIcon and PromotionExampleCarousel. The row saves are started without waiting, so
 * their failures are not reported.
 */
using UnityEngine;
using Parse;


public class TablesCreation : MonoBehaviour
{
	public Texture2D iconExample;

	public Texture2D imageExample;

	private ParseFile icon;
	private ParseFile image;

	void Start()
	{
		CreateTables();
	}

	private void CreateTables()
	{
		icon = new ParseFile("icon.png", iconExample.EncodeToPNG());
		image = new ParseFile("image.png", imageExample.EncodeToPNG());

		// Chaining the continuations starts the image upload only after the icon upload succeeded,
		// and creates rows only after both. The promotion rows below reference both files.
		icon.SaveAsync().ContinueWith((taskIcon) =>
		{
			// A fault or cancellation in either upload logs the exception and creates no rows.
			if (!taskIcon.IsFaulted && !taskIcon.IsCanceled)
			{
				//Save images
				image.SaveAsync().ContinueWith((taskImage) =>
				{
					if (!taskImage.IsFaulted && !taskImage.IsCanceled)
					{
						Debug.Log("Images Saved!");
						
						//DevelopmentVersion
						var developmentVersion = new ParseObject("DevelopmentVersion");
						developmentVersion["bundleid"] = "com.game.test";
						developmentVersion["iosversion"] = "1.4";
						developmentVersion["androidversion"] = "1.4";
						
						developmentVersion.SaveAsync();
						Debug.Log("DevelopmentVersion Table Creation...");
						
						//CrossPromotion For TestCarousel
						var crossPromotion = new ParseObject("CrossPromotion");
						crossPromotion["tag"] = "TestCarousel";
						// The promotionid value equals the class name used for the carousel rows
						// created below, just as the icon entry matches PromotionExampleIcon.
						crossPromotion["promotionid"] = "PromotionExampleCarousel";
						crossPromotion["promotiontype"] = "CarouselPromotion";
						crossPromotion["promotiontime"] = 0.01f;
						crossPromotion["pendingios"] = new string[] { "com.game.test" };
						crossPromotion["options"] = new string[] { "SHOW_ON_START" };
						crossPromotion["active"] = true;
						
						crossPromotion.SaveAsync();
						Debug.Log("CrossPromotion Table Creation...");
						
						//CrossPromotion For TestIcon
						crossPromotion = new ParseObject("CrossPromotion");
						crossPromotion["tag"] = "TestIcon";
						crossPromotion["promotionid"] = "PromotionExampleIcon";
						crossPromotion["promotiontype"] = "IconPromotion";
						crossPromotion["promotiontime"] = 0.01f;
						crossPromotion["pendingios"] = new string[] { "com.game.test" };
						crossPromotion["options"] = new string[] { };
						crossPromotion["active"] = true;
						
						crossPromotion.SaveAsync();
						Debug.Log("CrossPromotion Table Creation...");
						
						//Promotion Icon
						for (int i = 0; i < 6; i++)
						{
							var promotion = new ParseObject("PromotionExampleIcon");
							// Example: i = 0..2 are Android rows with androidbundleid and a market
							// URL, and i = 3..5 are iOS rows with iosbundleid. order = i % 3 gives
							// 0, 1, 2 for each platform.
							promotion[i > 2 ? "iosbundleid" : "androidbundleid"] = "com.example.samplegame";
							promotion["title"] = "Robber Race Escape";
							promotion["order"] = i % 3;
							promotion["url"] = i > 2? "APP_STORE_ID" : "market://details?id=com.example.samplegame";
							promotion["icon"] = icon;
							promotion["active"] = true;
							
							promotion.SaveAsync();
						}
						Debug.Log("PromotionExampleIcon Table Creation...");
						
						//Promotion Carousel
						for (int i = 0; i < 6; i++)
						{
							var promotion = new ParseObject("PromotionExampleCarousel");
							// Concatenation produces the same key names as the icon loop; these
							// rows also carry the image file.
							promotion[(i > 2 ? "ios" : "android") + "bundleid"] = "com.example.samplegame";
							promotion["title"] = "Robber Race Escape";
							promotion["order"] = i % 3;
							promotion["url"] = i > 2? "APP_STORE_ID" : "market://details?id=com.example.samplegame";
							promotion["icon"] = icon;
							promotion["image"] = image;
							promotion["active"] = true;
							
							promotion.SaveAsync();
						}
						Debug.Log("PromotionExampleCarousel Table Creation...");
						
						Debug.Log("Tables created, ther is no errors check in this creation.");
					}
					else
					{
						Debug.LogError("Image upload failed, no tables created: " + taskImage.Exception);
					}
				});
			}
			else
			{
				Debug.LogError("Icon upload failed, no tables created: " + taskIcon.Exception);
			}
		});
	}
	
}

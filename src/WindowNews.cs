/*
 * Downloads a JSON news list once at start, builds one entry per item under a grid, and then hides
 * its own window. Each entry's button is renamed to its array index so that ActivateNews can find
 * the clicked item and show it in a detail panel, while StartState returns to the list view. Text
 * comes from per-language dictionaries, using the Russian entry when the system language is
 * Russian and the English entry otherwise.
 */
using UnityEngine;
using System.Net;
using System.Collections.Generic;
using LitJson;
using System.Text;

public class WindowNews : ComponentObject {
	public GameObject containerNews;
	public GameObject buttonBack;
	public GameObject panelNews;
	public GameObject descriptionNews;
	public UILabel labelNameNews, labelDesNews;
	public UISprite typeNews;
	
	private GameObject prefabNews;
	
	
	private DataNews[] newsObject;
	
	// Use this for initialization
	void Start () {
		WebClient client = new WebClient();
		try
		{
			// A failed download or parse hides the window and returns before anything below runs,
			// so no entries are built.
			byte[] newsJson = client.DownloadData("http://game.news-host.example/static/news.json");
			newsObject = JsonMapper.ToObject<DataNews[]>(Encoding.UTF8.GetString(newsJson));
		}
		catch
		{
			mainGameObject.SetActive(false);
			return;
		}
		prefabNews = Resources.Load("Prefabs/ContainerNews") as GameObject;
		
		if (newsObject != null)
		{
			for (int i = 0; i < newsObject.Length; i++) {
				Transform instance = NGUITools.AddChild(containerNews,prefabNews).transform;
				instance.FindChild("TypeNews").GetComponent<UISprite>().spriteName = newsObject[i].type;


				if(Application.systemLanguage == SystemLanguage.Russian)
				{
					
					instance.FindChild("NameNews").GetComponent<UILabel>().text = newsObject[i].name["Russian"];
					
					instance.FindChild("DesNews").GetComponent<UILabel>().text = newsObject[i].text["Russian"];
					
				}
				else
				{
					instance.FindChild("NameNews").GetComponent<UILabel>().text = newsObject[i].name["English"];
					
					instance.FindChild("DesNews").GetComponent<UILabel>().text = newsObject[i].text["English"];

				}
				instance.FindChild("Button").GetComponent<UIButton>().onClick.Add(new EventDelegate(ActivateNews));
				// Renaming the button to i is what lets ActivateNews parse UIButton.current.name
				// back into an index into newsObject; for the third entry the name is "2".
				instance.FindChild("Button").name = i.ToString();

			}
		}
		containerNews.GetComponent<UIGrid>().Reposition();
		// The window is hidden after building, so the entries already exist when it is first
		// shown.
		mainGameObject.SetActive(false);
	}
	public void ActivateNews ()
	{
		// Relies on the button name set in Start.
		int index = int.Parse(UIButton.current.name);
		buttonBack.SetActive(true);
		descriptionNews.SetActive(true);
		panelNews.SetActive(false);


		typeNews.spriteName = newsObject[index].type;

		if(Application.systemLanguage == SystemLanguage.Russian)
		{

			labelNameNews.text = newsObject[index].name["Russian"];
			
			labelDesNews.text = newsObject[index].text["Russian"];
			
		}
		else
		{
			labelNameNews.text = newsObject[index].name["English"];
			
			labelDesNews.text = newsObject[index].text["English"];
			
		}
		
		
		
	}
	public void StartState ()
	{
		buttonBack.SetActive(false);
		descriptionNews.SetActive(false);
		panelNews.SetActive(true);
		
		
	}
	/// <summary>
	/// Shape that the JSON is mapped into, with name and text keyed by language name.
	/// </summary>
	private class DataNews
	{
		public Dictionary<string,string> text = new Dictionary<string,string>();
		public Dictionary<string,string> name = new Dictionary<string,string>();
		public string type = string.Empty;
		
		
	}
}

/*
 * In-app news view that lays a native WebViewObject over its own animated panel. The web view is
 * created and pointed at the news URL on the first Show, and only made visible on later shows.
 * Leaving through the exit button, Back or Escape calls the base handler and then hides the web
 * view.
 */
using UnityEngine;

public class ctrlViewWeb : ctrlView
{
	protected WebViewObject m_WebViewObj;

	public UIButton btnExit;
	void Start ()
	{
		btnExit.onClick.Add(new EventDelegate(this, "OnClickPrevious"));
	}
	
	public override void Show()
	{
		IsActive = true;
		
		int iAni = m_Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
		if(iAni == utilConstNumber.SHDisapeared || 
			iAni == utilConstNumber.SHHide)
		{
			m_Animator.SetTrigger("tgrShow");
		}
		
		// The web view is kept between shows, so the page is loaded once and not reloaded when the
		// view reopens.
		if(m_WebViewObj == null)
		{
			m_WebViewObj = gameObject.AddComponent<WebViewObject>();
			
			m_WebViewObj.Init(null, false, "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53");
			
			m_WebViewObj.LoadURL(utilURLs.UrlOfNews);
			
			// Leaves a strip 200 high at the top of the screen that the web view does not cover.
			m_WebViewObj.SetMargins(0, 200, 0, 0);
		}
		
		m_WebViewObj.SetVisibility(true);		
	}
	
	public override void Hide()
	{
		IsActive = false;
		
		int iAni = m_Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
		if(iAni == utilConstNumber.SHNormal || 
			iAni == utilConstNumber.SHShow)
		{
			m_Animator.SetTrigger("tgrHide");
		}
	}
	
	public override bool IsEnd()
	{
		return m_Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == utilConstNumber.SHDisapeared;
	}
	
	
	public override void OnClickPrevious ()
	{
		base.OnClickPrevious ();
		
		if(m_WebViewObj != null)
		{
			m_WebViewObj.SetVisibility(false);
		}
	}
	
	public void Update()
	{
		int iAni = Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
		if(iAni != utilConstNumber.SHNormal) 
			return;
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			OnClickPrevious();
		}
		
	}
	
}

/*
 * One popup the game may offer between screens (a reward, a hint, a push to the shop), kept and
 * chosen by IncentivesManager. It holds the popup to show with its title, text, icon and
 * parameters, the evaluator that says whether it applies, the limits on how often it may show
 * (views, checks to wait between views and before the first one; a check is a visit of the scene,
 * which adds its incentives anew, however often it checks them) and the transition to run when
 * the player accepts it. Views of a persistent incentive are kept in the player prefs, so its
 * limit spans sessions; the others count within the session.
 */
using UnityEngine;

public class Incentive
{
	private const string VIEWS_KEY_PREFIX = "Incentive_Views_";

	private string id;
	private GUI3DPopupManager.OnClosePopup onClosePopup;
	private int priority;
	private int maxViews;
	private int checksBetweenViews;
	private int checksBeforeFirstView;
	private string popupName;
	private string title;
	private string text;
	private GUI3DSkinType icon;
	private bool enabled;
	private PriorityEvaluator evaluator;
	private object[] popupParams;
	private string transitionToExecute;
	private GUI3DTransitionManager.OnTransitionExecEnd transitionEndCallback;
	private bool persistent;

	private int viewsCount;
	private int checksCount;
	private int checksSinceView;
	private bool checkCounted;
	private string sceneName;

	/// <param name="id">Name of the incentive; adding another with the same name replaces it.</param>
	/// <param name="onClosePopup">Called with the result when its popup closes, before the caller's callback; may be null.</param>
	/// <param name="priority">Rank among the applicable incentives: the lowest value shows first.</param>
	/// <param name="maxViews">Times it may show (within the session, or ever when persistent); 0 for no limit.</param>
	/// <param name="checksBetweenViews">Checks it sits out after each showing.</param>
	/// <param name="checksBeforeFirstView">Checks that must pass before it may show the first time.</param>
	/// <param name="popupName">Object name of the popup GUI3DPopupManager shows.</param>
	/// <param name="title">Title of the popup, or null to keep the popup's own.</param>
	/// <param name="text">Text of the popup, or null to keep the popup's own.</param>
	/// <param name="icon">Icon of the popup, or None to keep the popup's own.</param>
	/// <param name="enabled">A disabled incentive is never offered.</param>
	/// <param name="evaluator">Says whether it applies now.</param>
	/// <param name="popupParams">Parameters handed to the popup's scripts; may be null.</param>
	/// <param name="transitionToExecute">Transition to run when the popup closes with Success; may be null.</param>
	/// <param name="transitionEndCallback">Called when that transition ends; may be null.</param>
	/// <param name="persistent">Whether its views are kept in the player prefs.</param>
	public Incentive(string id,
	                 GUI3DPopupManager.OnClosePopup onClosePopup,
	                 int priority,
	                 int maxViews,
	                 int checksBetweenViews,
	                 int checksBeforeFirstView,
	                 string popupName,
	                 string title,
	                 string text,
	                 GUI3DSkinType icon,
	                 bool enabled,
	                 PriorityEvaluator evaluator,
	                 object[] popupParams,
	                 string transitionToExecute = null,
	                 GUI3DTransitionManager.OnTransitionExecEnd transitionEndCallback = null,
	                 bool persistent = false)
	{
		this.id = id;
		this.onClosePopup = onClosePopup;
		this.priority = priority;
		this.maxViews = maxViews;
		this.checksBetweenViews = checksBetweenViews;
		this.checksBeforeFirstView = checksBeforeFirstView;
		this.popupName = popupName;
		this.title = title;
		this.text = text;
		this.icon = icon;
		this.enabled = enabled;
		this.evaluator = evaluator;
		this.popupParams = popupParams;
		this.transitionToExecute = transitionToExecute;
		this.transitionEndCallback = transitionEndCallback;
		this.persistent = persistent;

		if (persistent)
		{
			viewsCount = PlayerPrefsWrapper.GetInt(VIEWS_KEY_PREFIX + id, 0);
		}
	}

	public string Id
	{
		get
		{
			return id;
		}
	}

	public int Priority
	{
		get
		{
			return priority;
		}
	}

	/// <summary>
	/// Times it has been shown: within the session, or ever when persistent.
	/// </summary>
	public int ViewsCount
	{
		get
		{
			return viewsCount;
		}
	}

	public string TransitionToExecute
	{
		get
		{
			return transitionToExecute;
		}
	}

	public GUI3DTransitionManager.OnTransitionExecEnd TransitionEndCallback
	{
		get
		{
			return transitionEndCallback;
		}
	}

	/// <summary>
	/// The scene it was added in; it is offered only while that scene is loaded.
	/// </summary>
	internal string SceneName
	{
		get
		{
			return sceneName;
		}
		set
		{
			sceneName = value;
		}
	}

	/// <summary>
	/// Takes over the session counters of the incentive it replaces, so that re-adding it when a
	/// scene loads again does not reset its limits.
	/// </summary>
	internal void TakeCountersFrom(Incentive previous)
	{
		if (!persistent)
		{
			viewsCount = previous.viewsCount;
		}
		checksCount = previous.checksCount;
		checksSinceView = previous.checksSinceView;
	}

	/// <summary>
	/// Counts one check (the first of its visit) and answers the priority when it is enabled, within
	/// its limits and its evaluator says it applies; -1 otherwise.
	/// </summary>
	internal int Check()
	{
		if (!checkCounted)
		{
			checkCounted = true;
			checksCount++;
			if (viewsCount > 0)
			{
				checksSinceView++;
			}
		}

		if (!enabled || evaluator == null)
		{
			return -1;
		}
		if (maxViews > 0 && viewsCount >= maxViews)
		{
			return -1;
		}
		if (checksCount <= checksBeforeFirstView)
		{
			return -1;
		}
		if (viewsCount > 0 && checksSinceView <= checksBetweenViews)
		{
			return -1;
		}

		return evaluator.Evaluate(this);
	}

	/// <summary>
	/// Counts a view and shows the popup; callback gets the close result after the incentive's own
	/// close callback.
	/// </summary>
	internal void Show(GUI3DPopupManager.OnClosePopup callback)
	{
		viewsCount++;
		checksSinceView = 0;
		if (persistent)
		{
			PlayerPrefsWrapper.SetInt(VIEWS_KEY_PREFIX + id, viewsCount);
		}

		GUI3DPopupManager.OnClosePopup onClose = delegate(GUI3DPopupManager.PopupResult result)
		{
			if (onClosePopup != null)
			{
				onClosePopup(result);
			}
			if (callback != null)
			{
				callback(result);
			}
		};

		// The manager takes a title and a text only together with an icon: a popup shown with
		// them gets the icon given here, None included, and its scripts may then set another one
		// from the parameters (InfoPopup does).
		object[] parameters = popupParams ?? new object[0];
		if (icon == GUI3DSkinType.None && title == null && text == null)
		{
			GUI3DPopupManager.Instance.ShowPopup(popupName, onClose, parameters);
		}
		else
		{
			GUI3DPopupManager.Instance.ShowPopup(popupName, text, title, icon, onClose, parameters);
		}
	}
}

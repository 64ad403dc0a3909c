/*
 * A computer opponent that moves only when GameManager.OnChangePlayer names its id. It first waits
 * a random number of seconds on a background thread, then returns to the main thread to take a
 * word from the manager and submit it. Init must run before its first turn, since the move reads
 * the manager and its settings.
 */
using System;
using UniRx;
using UnityEngine;
using Random = System.Random;

public class AI
{
	public Action<string> OnSurrendered;
	private GameManager manager;
	private string m_id;

	public string id
	{
		get { return m_id; }
	}

	private string m_name;

	public string name
	{
		get { return m_name; }
	}
	private PlayerModel m_player;

	public PlayerModel player
	{
		get { return m_player; }
	}
	private Random rnd = new Random();
	private int index;
	/// <summary>
	/// Interpolates between the minimum and maximum move counts: with min 3, max 10 and quality
	/// 0.5, Lerp gives 6.5 and the int cast truncates it to 6 moves.
	/// </summary>
	[Range(0, 1)] private float quality;
	private int currentMoveCount;
	private int maxMoveCount;
	private IDisposable canselMove;
	private bool isDestroyed;

	public AI(int index)
	{
		this.index = index;
		m_id = Guid.NewGuid().ToString();
		m_name = "AI";
	}

	public void RegistrateHandlers()
	{
		GameManager.OnChangePlayer += OnChangePlayer;
	}

	public void UnregistrateHandlers()
	{
		if (canselMove != null) canselMove.Dispose();
		GameManager.OnChangePlayer -= OnChangePlayer;

		isDestroyed = true;
	}

	void OnChangePlayer(GamePlayersSchema nextPlayer)
	{
		if (nextPlayer.PlayerId != id) return;
		OnChangePlayer();
	}

	void OnChangePlayer()
	{
		var observer = Observable.Start(() =>
								{
									// Next excludes its upper bound, so min 2 and max 5 yield
									// waits of 2, 3 or 4 seconds.
									int time = rnd.Next(manager.settings.minAIMoveTime, manager.settings.maxAIMoveTime);
									System.Threading.Thread.Sleep(time * 1000);
								})
								 .ObserveOnMainThread();
		canselMove = observer.Subscribe(_ =>
		{
			// Drops a wait that finishes after UnregistrateHandlers has run.
			if (isDestroyed) return;
			Move();
		});
	}

	public void Init(GameManager manager, float quality)
	{
		this.manager = manager;
		var icon = Resources.Load<Texture2D>($"{index}");
		m_player = new PlayerModel() { id = id, name = name, icon = icon };
		this.quality = quality;
		maxMoveCount = (int)Mathf.Lerp(manager.settings.minAIMoveCount, manager.settings.maxAIMoveCount, this.quality);
		currentMoveCount = 0;

	}

	void Move()
	{
		// Reaching the move budget and running out of words both end with OnSurrendered carrying
		// this id.
		if (currentMoveCount >= maxMoveCount)
		{
			Surrendered();
			return;
		}

		var word = manager.GetWordAI();

		if (word == null)
		{
			Surrendered();
		}
		else
		{
			manager.Move(player, word.Text);
			currentMoveCount++;
		}
	}

	void Surrendered()
	{
		OnSurrendered?.Invoke(id);
	}
}

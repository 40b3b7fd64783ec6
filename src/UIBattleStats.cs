/*
 * Fills a battle scoreboard from per-player round stats, one row per entry in list order. Each row
 * is colored by team, and the local player's row is marked with ">". Show toggles the panel and
 * sets which columns are visible: the database-id column only for moderators, and the ping column
 * and header only when online. VIP icons are hidden until stats fill them. Rows past the last stat
 * entry are blanked.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class UIBattleStats : MonoBehaviour {
	public Text[] names;
	public Text[] kills;
	public Text[] deaths;
	public Text[] coins;
	public Text[] pings;
	public Text[] ids;
	public Transform[] vips;
	public Text pingHeader;
	
	public void Show(Boolean state) {
		gameObject.SetActiveRecursively(state);
		
		// ID ONLY FOR MODERS!!!
		Boolean statusIds = state && (((int)@global.gameController.GetDBUser().roleModer) == @global.gameController.GetDBUser().GetRole());
		for (int i = 0; i < ids.Length; i++) {
			ids[i].gameObject.SetActive(statusIds);
		}
		
		for (int i = 0; i < vips.Length; i++) {
			vips[i].gameObject.SetActive(false);
		}
		
		// HIDE PINGS
		if (pingHeader != null) {
			pingHeader.gameObject.SetActive(!PhotonNetwork.offlineMode);
		}
		for (int i = 0; i < pings.Length; i++) {
			pings[i].gameObject.SetActive(!PhotonNetwork.offlineMode);
		}
	}
	
	public void UpdateStats(System.Collections.ArrayList roundStats, MonoPlayer currentPlayer) {
		// Index counts from 1 for the displayed rank, so each array slot is index - 1; e.g. the
		// third entry is written to slot 2 and labeled "3.".
		int index = 1;
		
		if (currentPlayer == null) {
			return;
		}
		
		foreach (STATS_DATA stats in roundStats) {
			Color teamColor = stats.GetTeamColor();
			
			// Each column is bounds-checked on its own, so columns of different lengths don't
			// overflow.
			if (index - 1 < names.Length) {
				String currentPrefix = String.Empty;
				// The local row is found by Photon view id; without a view, no row gets the
				// marker.
				if (currentPlayer.GetPhotonView() != null && stats.photonId == currentPlayer.GetPhotonView().viewID) {
					currentPrefix = ">";
				}
				
				names[index - 1].text = String.Format("{0} {1}. {2}", currentPrefix, index, stats.name);
				names[index - 1].color = teamColor;
			}
			if (index - 1 < kills.Length) {
				kills[index - 1].text = String.Format("{0}", stats.kills);
				kills[index - 1].color = teamColor;
			}
			if (index - 1 < deaths.Length) {
				deaths[index - 1].text = String.Format("{0}", stats.deaths);
				deaths[index - 1].color = teamColor;
			}
			if (index - 1 < coins.Length) {
				coins[index - 1].text = String.Format("{0}", stats.money);
				coins[index - 1].color = teamColor;
			}
			if (index - 1 < pings.Length) {
				pings[index - 1].text = String.Format("{0}", stats.ping);
				pings[index - 1].color = teamColor;
			}
			if (index - 1 < ids.Length) {
				ids[index - 1].text = String.Format("{0}", stats.dbId);
				ids[index - 1].color = teamColor;
			}
			if (index - 1 < vips.Length) {
				vips[index - 1].gameObject.SetActive(stats.vip);
			}
			
			index++;
		}
		// Clearing starts at the first unused slot; e.g. 3 stats on 8 rows blank slots 3 through
		// 7.
		if (index - 1 < names.Length) {
			for (int i = index - 1; i < names.Length; i++) {
				names[i].text = String.Empty;
				kills[i].text = String.Empty;
				deaths[i].text = String.Empty;
				coins[i].text = String.Empty;
				pings[i].text = String.Empty;
				ids[i].text = String.Empty;
			}
		}
	}
}

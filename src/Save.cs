/*
 * Serializable data holder for player name, top score, audio and shake toggles, selected cap, day,
 * cap count and per-cap lock flags.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Save {
    public string save_playerName;
    public int save_topScore;//最高得分
    public bool save_isAudio, save_isShake;//是否静音,是否震动
    public int save_selectCapNum;//当前头部
    public int save_day;
    public int  save_capGetCount;
    public List<bool> save_capLockList=new List<bool>();
}

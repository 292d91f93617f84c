/*
 * Holds the game's shared state as static fields that the scene scripts read and write directly.
 * These cover the colour and enemy-name tables, the audio and vibration switches, skin selection
 * and unlock flags, the best score and the daily unlock counter. GoManager copies eight of these
 * fields into its Save object for the JSON file and writes them back on load. Only those eight
 * survive a restart; isGetCap and adNum start from their defaults on each run.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AllManager
{
    public static Color[] colorArr = new Color[]
    {
      new Color(1, 0.1294118f, 0),//红
      new Color(1, 0.6392157f, 0),
      new Color(1, 0.972549f, 0),
      new Color(0.2862745f, 1, 0),
      new Color(0, 0.4823529f, 0.1294118f),
      new Color(0, 1, 0.9333334f),//青
      new Color(0, 0.6862745f, 1),
      new Color(0.1803922f, 0.3529412f, 0.8431373f),
      new Color(0.5803922f, 0, 1),
      new Color(1, 0, 0.9098039f),//洋红
    };

    /// <summary>
    /// CreateEnemys draws nine entries from this table at random and compares them by string value,
    /// so the table must hold at least nine different names.
    /// </summary>
    public static string[] enemyNameArray = new string[]
    {
        "-----","大王叫我来挤挤","挤挤更健康","拥挤大神多多","华丽的挤爆","低调","一挤有你","最爱贝闲哥","卡布奇诺","小布丁","奈落","牛奶不加糖",
        "小学生朵朵","打个的","米开朗基罗","舒服死了","碰碰我最多","五颜六色","可爱的色块","强力传染源","额外传递","金坷垃","完美走位","草莓小姐姐",
        "活色生香","糊涂蛋蛋","C位出道","人多多","九儿九歌","来加入呀","碰碰你我他","噜啦噜啦也","每天带队撸","跑起来","心病游戏医","戒不掉的倔强",
        "花开若相惜","若水依蓝","只剰沉默","苦妄","喜爱纠缠","桃酥萝莉","娇女薄笑","余厌","苹果你爱泡泡","撩心不撩汉","抱猫软卧","奶气",
        "樱桃奶球","魔法唧唧","酸甜透明夹心","月亮邮递员","桃扇骨","吃兔兔","萤火眠眠","可爱对对碰","深海少女心","自由天空","我要爆炸啦","时光深巷少女",
        "叫我冷场王","佩奇与恐龙","花开花落","至屎方休","一库一库","哈里波特大","取名字真难","菊花朵朵开","麦女孩的小火柴","裤裆响叮当","三岁就会撩汉","别碰我心",
        "顽皮别赛脸","无名氏","安好","短命","久伴你","适可而止","如眉如唇","执伞人","十八闲客","余生无你","再见如陌","很理智",
        "老人与海","愤怒的少年","花季","雨水冰花","全服最叼","我怕帅哭你","沙漠骆驼","而沃尔","Happy","GTA100","123ABc","elephant",
        "KOYOU","IamOne","最强挤爆","钞票太多怎么办","拥挤王","王者挤挤","小挤达人","带队呼呼呼~","带头大哥","风雨雷电","扮猪吃老虎","专挑多的挤",
        "城市鸿门宴","吞噬大餐","同化博士","护输宝ADC","nihao","KeyKey!!","Ok","eye","StartGame","传染源","横行天下","今天我人多",
        "多色人","古惑籽","横扫街市","吞并九州","专吃小姐姐","来吧小哥哥","万人迷姐姐","超厉害小姐姐","李逍遥","天天想你","点对点",".....",
        "007","1997","天天吃泡馍","天狗吃日","`-`","守护大中华","我们一起学猫叫","喵喵喵","英雄本色","隔壁老王","李白收割","小鲁班七号",
        "跑步达人","寻路者","我只是个孩子","暴力犁头","站住，别跑","追你九条街","以德服人","正己化人","冥王","九星斗圣","神符师","永夜",
        "凤凰于飞","江江66","追我是魔鬼","睚眦必报者","虽远必诛","影","白","甜心守护者","张无忌","莱格","杰克森","我是你赵哥",
        "广场舞张大妈","夫子","排山倒海","有来无回","拜托2021","永远2020","新月","愚公移山","强者自强","街头围堵","众志成城","在你家楼下",
        "出头鸟","我是大哥","隔壁村大佬","翠花女神","翠花","花无缺"
    };

    public static bool isGetCap = false; //是否可以解锁该皮肤
    public static int selectCapNum = 1; //当前皮肤编号
    public static bool isAudio = true; //是否播放音乐
    public static bool isShake = true; //是否使用震动

    /// <summary>
    /// Sixteen entries. UnlockingCapCall unlocks a skin by writing false at its index, so only skin
    /// 0 starts unlocked. Loading a save replaces the whole list with the saved one.
    /// </summary>
    public static List<bool> capLockList = new List<bool>() { false, true, true, true, true, true, true, true, true, true,
    true, true, true, true, true, true}; //皮肤是否解锁的列表

    /// <summary>
    /// Set from the Android side through GoManager.SetAdNum and not written to the save file.
    /// </summary>
    public static int adNum=0;

    public static string playerName = "我"; //玩家名字
    public static int topScore = 0; //历史最高分

    /// <summary>
    /// Whole days counted from DateTime.MinValue, so the daily reset runs whenever this differs
    /// from today's count.
    /// </summary>
    public static int day; //今天是第几天
    public static int capGetCount = 0; //每日解锁一个皮肤
}

//无参回调
public delegate void ED_Void();

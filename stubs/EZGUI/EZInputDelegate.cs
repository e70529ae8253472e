// Stand-in for the EZ GUI plug-in's EZInputDelegate: the input delegate type that UIButton calls.
public delegate void EZInputDelegate(ref POINTER_INFO ptr);

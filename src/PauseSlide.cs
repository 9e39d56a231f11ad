/*
 * Declares a serializable Slide subclass with no members of its own.
 */
using System;

[Serializable]
public class PauseSlide : Slide
{

}

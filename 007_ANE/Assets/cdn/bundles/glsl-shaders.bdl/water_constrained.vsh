attribute vec4 va0;
attribute vec2 va1;
varying vec2 v0;

void main()
{
	v0 = va1;
	gl_Position = va0;
}

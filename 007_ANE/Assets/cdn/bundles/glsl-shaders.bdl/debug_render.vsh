attribute vec4 va0;

void main()
{
	gl_Position = va0;
}

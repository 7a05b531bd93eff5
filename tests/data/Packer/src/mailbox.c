#include "ecat_def.h"

void MBX_Init(void)
{
}

var desc='<p>桑蚕丝</p>';
